/*
 * Turns single-finger taps on the field into orders for the army while this component is enabled.
 * Awake starts it disabled, and Army.SetFocus and LoseFocus switch it on and off. Each frame
 * HandleInput opens a gesture when exactly one finger touches down outside the UI, adds up how far
 * the finger travels, and on release within clickRadius calls Interact. Interact takes the army's
 * current field as the source, then treats the tapped field either as a move destination (find,
 * show and move) or as a squad field (select one's own squad, or attack and stop attacking).
 * Disabling the component clears the path and closes the actions GUI.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ArmyInput : InputBase
{
    public event Action<int> OnChangeFocus;

    /// <summary>
    /// This is the total finger travel in pixels that still counts as a tap. For example, ten
    /// frames moving 5 pixels each add up to 50, which is more than 40, so no tap happens.
    /// </summary>
    [SerializeField] private float clickRadius = 40f;
    [SerializeField] private bool holdForActionsGUI = false;

    private const string tapName = "Tap";
    private float deltaPosition;
    private float clickTime;

    private Army army;
    private FieldActionsGUI fieldActionsGUI;

    private Field targetField;
    private Field sourceField;

    private bool clicked;
    private bool uiAvailable;
    private bool holdMenuEnabled;

    new protected void Awake()
    {
        base.Awake();
        enabled = false;
    }

    void Start()
    {
        army = GetComponent<Army>();
        // The army is published to the shared container so other systems can reach it.
        DependenciesContainerMainGame.Instance.Army = army;
        fieldActionsGUI = DependenciesContainerMainGame.Instance.FieldActionsGUI;
    }

    void Update()
    {
        HandleInput();
    }

    void OnDisable()
    {
        Deactivate();
    }

    public void Deactivate()
    {
        // army is null before Start has run, so disabling this early does nothing.
        if (army != null)
        {
            army.ClearPath();
            fieldActionsGUI.Close();
        }
    }

    void HandleInput()
    {
        if (HasTouched())
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    // Not on UI
                    if (Input.touchCount == 1)
                    {
                        deltaPosition = 0f;
                        clickTime = 0f;
                        clicked = true;
                        uiAvailable = true;
                    }
                }
            }
        }

        if (HasTouched())
        {
            // Travel is the sum of per-frame distances, so moving back and forth also counts
            // toward clickRadius.
            deltaPosition += Input.GetTouch(0).deltaPosition.magnitude;
            clickTime += Time.deltaTime;
        }

        if (uiAvailable)
        {
            if (!HasMoved())
            {
                if (HasTouched() && Input.GetTouch(0).phase == TouchPhase.Ended && clicked)
                {
                    Interact(InteractMode.Tap);
                    // A tap with no action also ends the touch's interaction.
                    uiAvailable = false;
                }
            }
        }
    }

    void Interact(InteractMode interactMode)
    {
        SelectSourceField();
        Field selectedField = SelectField();
        // Nothing happens when the tap selects no field.
        if (selectedField == null)
        {
            return;
        }

        // The destination check runs first, so a field that is a valid destination is never
        // treated as a squad target.
        if (SelectTargetPath(selectedField))
        {
            FindAndShowPath();

            PerformPathAction();
            uiAvailable = false;
        }

        else if (SelectTargetField(selectedField))
        {
            PerformTargetFieldAction();
            uiAvailable = false;
        }
    }

    private bool HasTouched()
    {
        return Input.touchCount > 0;
    }

    private bool HasMoved()
    {
        return deltaPosition > clickRadius;
    }

    private void FindAndShowPath()
    {
        // While the army is walking, the search starts from the field it is heading to instead of
        // the Location picked in SelectSourceField.
        if (army.FieldUnit.Walking)
        {
            sourceField = army.FieldUnit.CurrentTravelLocation;
        }

        if (sourceField && targetField)
        {
            army.FindPath(sourceField, targetField);
        }
    }

    private void SelectSourceField()
    {
        Field currentField = army.FieldUnit.Location;
        if (sourceField == currentField)
        {
            return;
        }

        sourceField = currentField;
    }

    private bool SelectTargetPath(Field selectedField)
    {
        // This check passes false, while the search delegate in Army.FindPath passes true.
        if (!selectedField.IsValidDestination(false))
        {
            return false;
        }

        if (targetField)
        {
            targetField.DisableHighlight();
        }

        targetField = selectedField;
        return true;
    }


    private bool SelectTargetField(Field selectedField)
    {

        // Only fields that hold a squad can become a target here.
        if (selectedField.Squat == null)
        {
            return false;
        }

        if (targetField)
        {
            targetField.DisableHighlight();
        }

        targetField = selectedField;
        return true;
    }

    private void EnableFieldActionsGUI()
    {
        FieldPath fieldPath = new FieldPath(army.GetPath());
        fieldActionsGUI.Open(targetField, fieldPath, Input.mousePosition);
    }

    void PerformPathAction()
    {
        FieldPath fieldPath = new FieldPath(army.GetPath());

        if (fieldPath.IsEmpty)
        {
            return;
        }

        // A path that is shown as unreachable stays highlighted but is not followed.
        if (army.CanMove(fieldPath))
        {
            army.Move(fieldPath);
        }
    }

    void PerformTargetFieldAction()
    {
        // Tapping a squad from the same structure selects its slot and raises OnChangeFocus, which
        // subscribers to Army.OnChangeFocus receive.
        if (targetField.Squat != null && targetField.Squat.IsInSameStructure(army))
        {
            army.ArmyStructure.SelectSquad(targetField.Squat.SlotIndex);
            if(OnChangeFocus != null)
                OnChangeFocus(targetField.Squat.SlotIndex);

            return;
        }

        if (army.CanAttack(targetField))
        {
   
            // Tapping the enemy that is already locked stops the attack, and tapping any other
            // enemy starts attacking it.
            if (army.LockedEnemy != null && army.LockedEnemy == targetField.Squat)
                army.StopAttack();
            else
                army.AttackSquat(targetField.Squat);
        }
    }
}
