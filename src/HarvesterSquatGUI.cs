/*
 * Squad bar slot for the harvester, which has no placement step. Init wires the harvester's health
 * and focus events and starts in UnSelected. After that, Select and Deselect toggle focus and
 * color, while field taps and PlaceSquat do nothing.
 */
using UnityEngine;

public class HarvesterSquatGUI : SquatGUI
{
    private Harvester harvester;
    private HarvesterSquatGUIState state;

    public override bool IsSelected => state == HarvesterSquatGUIState.Selected;

    protected override Squat Squat
    {
        get => harvester;
        set => harvester = value as Harvester;
    }

    public override void Init(SquatsGUI squatsGUI, int squatIndex, Squat squat)
    {
        base.Init(squatsGUI, squatIndex, squat);

        harvester = squat as Harvester;
        harvester.OnHealthChanged += (int newHealth) => UpdateHealth(newHealth, harvester.MaxHealth);
        harvester.OnChangeFocus += OnSquatSwitched;
        squatIcon.enabled = true;

        state = HarvesterSquatGUIState.UnSelected;
    }

    public override void Deselect()
    {
        if (!state.IsSelectable())
            return;

        harvester.LoseFocus();
        image.color = deselectedColor;
        state = HarvesterSquatGUIState.UnSelected;

    }

    public override void PlaceSquat(Squat squat)
    {
    }

    public override void Select()
    {
        // Registers as the current selection even when not selectable, so the previous slot is
        // still deselected.
        squatsGUI.CurrentSelection = this;

        if (!state.IsSelectable())
            return;

        harvester.SetFocus();

        image.color = focusedColor;
        state = HarvesterSquatGUIState.Selected;
    }

    public override void SelectField(Field field)
    {
    }
}

public static class HarvesterSquatGUIStateExtensions
{
    /// <summary>
    /// NotInited and Blocked are the only states in which Select and Deselect leave focus and color
    /// alone.
    /// </summary>
    public static bool IsSelectable(this HarvesterSquatGUIState state)
    {
        return state != HarvesterSquatGUIState.NotInited &&
               state != HarvesterSquatGUIState.Blocked;
    }
}
