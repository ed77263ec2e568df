/*
 * Squad bar that routes touch taps to the selected slot. Awake keeps it disabled until Init
 * enables it and sets up the constructor, harvester and army slots. Each frame, unless input is
 * blocked, a single new touch that is not over UI picks a field from a camera ray and hands it to
 * the current selection. Army slots use PlaceArmy to pass placement on to ArmyStructure, and
 * BlockGUI and UnBlockGUI to pause input in the meantime.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SquatsGUI : MonoBehaviour
{
    private const string tapName = "Tap";

    private ArmyStructure armyStructure;
    private SquatGUI[] squatsGUIs;
    private ConstructorSquatGUI constructorSquatGUI;
    private HarvesterSquatGUI harvesterSquatGUI;
    private SquatGUI currentSelection;
    private SquatGUI currentFocus;
    private FieldGroup fieldGroup;
    private bool isBlocked;

    /// <summary>
    /// Changing the selection deselects the old slot; assigning the same slot again does nothing.
    /// </summary>
    public SquatGUI CurrentSelection
    {
        get => currentSelection;
        set
        {
            if (currentSelection == value)
                return;

            if (currentSelection != null)
                currentSelection.Deselect();

            currentSelection = value;
        }
    }

    void Awake()
    {
        fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
        isBlocked = false;
        // Stays off until Init, so Update never runs before the slots exist.
        enabled = false;
    }

    public SquatGUI this[int index]
    {
        get
        {
            return squatsGUIs[index];
        }
    }

    void Update()
    {
        if (isBlocked || currentSelection == null || currentSelection.IsBlocked)
            return;

        HandleInput();
    }


    private void HandleInput()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    // Multi-touch gestures are ignored; only a lone finger selects a field.
                    if (Input.touchCount == 1)
                        SelectField();
                }
            }
        }
    }


    private void SelectField()
    {
        Field field = fieldGroup.GetField(Camera.main.ScreenPointToRay(Input.mousePosition));

        if (currentSelection != null)
            currentSelection.SelectField(field);
    }

    public void PlaceArmy(int squatIndex, Vector3 position, Action<Army> successHandler)
    {
        armyStructure.PlaceArmy(squatIndex, position, successHandler);
    }

    public void Init(ArmyStructure armyStructure, ArmyDataModel[] armies, Constructor constructor, Harvester harvester)
    {
        this.armyStructure = armyStructure;
        enabled = true;

        // find squatsGUIs
        squatsGUIs = GetComponentsInChildren<SquatGUI>();

        constructorSquatGUI = GetComponentInChildren<ConstructorSquatGUI>();
        constructorSquatGUI.Init(this, constructor.SlotIndex, constructor);
        harvesterSquatGUI = GetComponentInChildren<HarvesterSquatGUI>();
        harvesterSquatGUI.Init(this, harvester.SlotIndex, harvester);

        for (int i = 0; i < armies.Length; i++)
        {
            // The last two slots are taken to be the constructor and harvester. With 6 slots, only
            // army models 0 to 3 are assigned, and any further models are skipped.
            if (i < squatsGUIs.Length - 2)
            {
                squatsGUIs[i].Init(this, i, null);
                (squatsGUIs[i] as ArmySquatGUI).AssignArmy(armies[i]);
            }
        }

        // Assigned directly, so no Deselect runs during setup.
        currentSelection = constructorSquatGUI;
    }

    public void SwitchToSquat(int squatIndex)
    {
        
    }

    public void PlaceArmy(Squat squat, int index, bool autoFocus = false)
    {
        squatsGUIs[index].PlaceSquat(squat);
    }

    public void BlockGUI()
    {
        isBlocked = true;
    }

    public void UnBlockGUI()
    {
        isBlocked = false;
    }
}
