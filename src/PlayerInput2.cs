/*
 * Turns single-finger taps on the game view into squad placement or loot pickup. It stays disabled
 * and Blocked until Activate supplies the army and initialises the squad dock. Each frame,
 * HandleInput arms a tap when one finger touches down off the UI, sums that finger's movement, and
 * fires Interact when the touch ends without moving past clickRadius. Interact then acts on
 * playerInputState, and placing blocks further input until SquadPlacer reports back.
 */
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(SquadPlacer))]
public class PlayerInput2 : InputBase
{
    private const string tapName = "Tap";

    [SerializeField] private bool holdForActionsGUI;
    [SerializeField] private float clickRadius = 40;

    private ArmyStructure armyStructure;
    private SquadDock squadDock;
    private SquadPlacer squadPlacer;
    private PlayerInputState playerInputState;

    private float deltaPosition;
    private float clickTime;
    private bool clicked;
    private bool uiAvailable;

    public PlayerInputState PlayerInputState { get => playerInputState; set => playerInputState = value; }

    protected void Awake()
    {
        base.Awake();

        playerInputState = PlayerInputState.Blocked;
        squadPlacer = GetComponent<SquadPlacer>();

        // Disabled so Update does not run before Activate sets armyStructure and squadDock.
        enabled = false;
    }

    protected void Start()
    {
        if (LoadScreenActivator.Instance != null) LoadScreenActivator.Instance.StopLoading(null);
    }

    protected void Update()
    {
        HandleInput();
    }

    private void HandleInput()
    {
        if (HasTouched())
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) == false)
                {
                    if (Input.touchCount == 1)
                    {
                        deltaPosition = 0;
                        clickTime = 0f;
                        clicked = true;
                        uiAvailable = true;
                    }
                }
            }
        }

        if (HasTouched())
        {
            // Movement is summed in screen pixels across frames; with clickRadius 40, drifts of 15
            // and 20 still count as a tap, while a total of 50 cancels it.
            deltaPosition += Input.GetTouch(0).deltaPosition.magnitude;
            clickTime += Time.deltaTime;
        }

        if (uiAvailable)
        {
            if (HasMoved() == false)
            {
                // clicked is reset once the tap fires, so a later touch that began over UI or with
                // extra fingers never fires a tap.
                if (HasTouched() && Input.GetTouch(0).phase == TouchPhase.Ended && clicked == true)
                {
                    clicked = false;
                    Interact(InteractMode.Tap);
                }
            }
        }
    }

    public void Activate(ArmyStructure armyStructure, ArmyDataModel[] armies, Constructor constructor, Harvester harvester)
    {
        this.armyStructure = armyStructure;

        enabled = true;

        squadDock = DependenciesContainerMainGame.Instance.SquadDock;
        squadDock.Init(this, armyStructure, armyStructure.SquatCollection);
    }

    private bool HasTouched()
    {
        return Input.touchCount > 0;
    }

    private bool HasMoved()
    {
        return deltaPosition > clickRadius;
    }

    private void Interact(InteractMode interactMode)
    {
        Field field = SelectField();

        switch (playerInputState)
        {
            case PlayerInputState.PlaceSquad:
                // Blocking first stops a second tap from starting another placement while this one
                // is pending; only a failed placement restores PlaceSquad, so after a success
                // input stays Blocked until something sets the state again.
                playerInputState = PlayerInputState.Blocked;
                squadPlacer.Interact(field, interactMode, squadDock.SelectedSlot, (success) =>
                {
                    if (success == false)
                        playerInputState = PlayerInputState.PlaceSquad;
                });
                break;

            default:
                // Any state other than PlaceSquad, Blocked included, falls through to loot pickup,
                // with a camera shake when a loot field is picked.
                if (SelectLootField()) DependenciesContainer.Instance.ScreenShake.ShakeCamera();
                break;
        }
    }


    private bool SelectLootField()
    {
        Field newField = fieldGroup.GetField(mainCamera.ScreenPointToRay(Input.mousePosition));

        if (CheckIfLootField(newField) == false)
            return false;

        newField.LootPickUpStage();

        return true;
    }

    private bool CheckIfLootField(Field newField)
    {
        // A field counts only if it exists and has both FieldWithLoot and YourLoot set.
        return newField && newField.FieldWithLoot && newField.YourLoot;
    }


    public void Block()
    {
        playerInputState = PlayerInputState.Blocked;
    }

    public void SelectSquad(int index)
    {
        squadDock.SelectSquad(index);
    }
}
