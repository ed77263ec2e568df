/*
 * Squad bar slot for one army, driven by an ArmySquatsGUIState value. AssignArmy marks the slot as
 * empty or as ready to place, and a Select arms placing. A field tap while armed blocks the whole
 * bar and asks SquatsGUI to place the army at the field's position. When the placement callback
 * fires, the slot unblocks, hooks the army's death, health and focus events, and focuses the army.
 * From then on, Select and Deselect handle focus, and the army's death resets the slot to ToPlace.
 */
using UnityEngine;

public class ArmySquatGUI : SquatGUI
{
    private ArmyStats armyStats;
    private Army army;
    private ArmySquatsGUIState state;

    /// <summary>
    /// Selected means either armed for placing or focused on a placed army.
    /// </summary>
    public override bool IsSelected => state.IsSelected();

    protected override Squat Squat
    {
        get => army;
        set => army = value as Army;
    }

    public void AssignArmy(ArmyDataModel armyDataModel)
    {
        // Without a data model the slot stays Unassigned, and Select, Deselect and SelectField all
        // ignore it.
        if (armyDataModel == null)
        {
            state = ArmySquatsGUIState.Unassigned;
            squatIcon.enabled = false;
            return;
        }

        state = ArmySquatsGUIState.ToPlace;
        squatIcon.enabled = true;
    }

    public override void PlaceSquat(Squat squat)
    {
        army = squat as Army;

        if (army == null)
            Debug.LogError("Can only plave Armies here");

        army.PlaceInArena();

        // The army's death returns the slot to ToPlace with its icon hidden and its health bar
        // cleared.
        army.OnBeforeSquatDies += (int armyIndex) => RemoveSquat();
        armyStats = army.ArmyStats;
        // Each health change reads MaxHealth from the captured stats, so the bar uses the current
        // maximum.
        armyStats.HealthChanged += (int newHealth) => UpdateHealth(newHealth, armyStats.MaxHealth);
        army.OnChangeFocus += OnSquatSwitched;

        image.color = placedColor;

        // State must be Placed before StartFocusing runs, because its guard accepts only placed
        // states.
        state = ArmySquatsGUIState.Placed;

        StartFocusing();
    }

    public void StartPlacing()
    {
        // Placing can start only from ToPlace; any other state is logged and left unchanged.
        if (state != ArmySquatsGUIState.ToPlace)
        {
            Debug.LogError("Wrong call!");
            return;
        }

        state = ArmySquatsGUIState.ToPlaceSelected;

        image.color = selectedColor;
    }

    public void StopPlacing()
    {
        if (state != ArmySquatsGUIState.ToPlaceSelected)
        {
            Debug.LogError("Wrong call!");
            return;
        }

        state = ArmySquatsGUIState.ToPlace;
        image.color = deselectedColor;
    }

    public void RemoveSquat()
    {
        state = ArmySquatsGUIState.ToPlace;
        // Hiding the icon makes the slot look empty while it waits in ToPlace for another
        // placement.
        squatIcon.enabled = false;
        ClearHealth();
    }

    protected void StartFocusing()
    {
        // Accepts both Placed and PlacedSelected, so focusing an army that is already focused
        // calls SetFocus again.
        if (!state.IsPlaced())
        {
            Debug.LogError("Wrong call!");
            return;
        }

        image.color = focusedColor;

        state = ArmySquatsGUIState.PlacedSelected;
        army.SetFocus();
    }

    protected void StopFocusing()
    {
        if (state != ArmySquatsGUIState.PlacedSelected)
        {
            Debug.LogError("Wrong call!");
            return;
        }

        image.color = deselectedColor;

        state = ArmySquatsGUIState.Placed;
        army.LoseFocus();
    }

    public override void Select()
    {
        // Setting CurrentSelection deselects the previously selected slot before this one reacts.
        squatsGUI.CurrentSelection = this;

        switch (state)
        {
            case ArmySquatsGUIState.Blocked:
                // do nothing
                break;
            case ArmySquatsGUIState.Unassigned:
                // do nothing
                break;
            case ArmySquatsGUIState.ToPlace:
                StartPlacing();
                break;
            // A second Select while armed for placing cancels it.
            case ArmySquatsGUIState.ToPlaceSelected:
                StopPlacing();
                break;
            case ArmySquatsGUIState.Placed:
                StartFocusing();
                break;
            // Selecting a focused army again focuses it again rather than toggling it off.
            case ArmySquatsGUIState.PlacedSelected:
                StartFocusing();
                break;
            case ArmySquatsGUIState.Building:
                break;
        }
    }

    public override void Deselect()
    {
        // The color is reset in every state, including the ones whose case does nothing.
        image.color = deselectedColor;

        switch (state)
        {
            case ArmySquatsGUIState.Blocked:
                break;
            case ArmySquatsGUIState.Unassigned:
                // do nothing
                break;
            case ArmySquatsGUIState.ToPlace:
                break;
            case ArmySquatsGUIState.ToPlaceSelected:
                StopPlacing();
                break;
            case ArmySquatsGUIState.Placed:
                break;
            case ArmySquatsGUIState.PlacedSelected:
                StopFocusing();
                break;
            case ArmySquatsGUIState.Building:
                break;
        }
    }

    public override void SelectField(Field field)
    {
        switch (state)
        {
            case ArmySquatsGUIState.Blocked:
                // do nothing
                break;
            case ArmySquatsGUIState.Unassigned:
                // do nothing
                break;
            case ArmySquatsGUIState.ToPlace:
                break;
            case ArmySquatsGUIState.ToPlaceSelected:
                // Only a slot armed for placing reacts to a field tap.
                PlaceArmy(field);
                break;
            case ArmySquatsGUIState.Placed:
                // do nothing
                break;
            case ArmySquatsGUIState.PlacedSelected:
                // do nothing
                break;
            case ArmySquatsGUIState.Building:
                break;
        }
    }

    private void PlaceArmy(Field field)
    {
        Block();

        var index = this.squatIndex;

        // Completion runs later through the callback, which carries this slot's index. Until then
        // the slot stays Blocked and the bar ignores taps.
        squatsGUI.PlaceArmy(index, field.transform.position, (Army army) => OnArmyPlaced(index, army));
    }

    void OnArmyPlaced(int index, Squat squat)
    {
        // Unblocks the bar before PlaceSquat hooks the army's events and focuses it.
        UnBlock(ArmySquatsGUIState.Placed);
        PlaceSquat(squat);
    }
    
    private void Block()
    {
        state = ArmySquatsGUIState.Blocked;
        // Blocking SquatsGUI too makes its Update stop sending field taps while placement is
        // pending.
        squatsGUI.BlockGUI();
    }

    private void UnBlock(ArmySquatsGUIState newState)
    {
        state = newState;
        squatsGUI.UnBlockGUI();
    }
}

/// <summary>
/// Groups states for checks. IsSelected backs the IsSelected property, and IsPlaced guards
/// StartFocusing.
/// </summary>
public static class ArmySquatsGUIStateExtensions
{
    public static bool IsSelected(this ArmySquatsGUIState state)
    {
        return state == ArmySquatsGUIState.ToPlaceSelected ||
               state == ArmySquatsGUIState.PlacedSelected;
    }

    public static bool IsPlaced(this ArmySquatsGUIState state)
    {
        return state == ArmySquatsGUIState.Placed ||
               state == ArmySquatsGUIState.PlacedSelected;
    }
}
