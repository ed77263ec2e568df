/*
 * Squad bar slot for the constructor, which has no placement step. Init wires the constructor's
 * health and focus events and starts in UnSelected. After that, Select and Deselect toggle focus
 * and color, while field taps and PlaceSquat do nothing.
 */
using UnityEngine;

public class ConstructorSquatGUI : SquatGUI
{
    private Constructor constructor;
    private ConstructorSquatGUIState state;

    public override bool IsSelected => state == ConstructorSquatGUIState.Selected;

    protected override Squat Squat
    {
        get => constructor;
        set => constructor = value as Constructor;
    }

    public override void Init(SquatsGUI squatsGUI, int squatIndex, Squat squat)
    {
        base.Init(squatsGUI, squatIndex, squat);

        constructor = squat as Constructor;
        constructor.OnHealthChanged += (int newHealth) => UpdateHealth(newHealth, constructor.MaxHealth);
        constructor.OnChangeFocus += OnSquatSwitched;
        squatIcon.enabled = true;

        state = ConstructorSquatGUIState.UnSelected;
    }

    public override void Deselect()
    {
        if (!state.IsSelectable())
            return;

        constructor.LoseFocus();
        image.color = deselectedColor;
        state = ConstructorSquatGUIState.UnSelected;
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

        constructor.SetFocus();

        image.color = focusedColor;
        state = ConstructorSquatGUIState.Selected;
    }

    public override void SelectField(Field field)
    {
    }
}

public static class ConstructorSquatGUIStateExtensions
{
    /// <summary>
    /// NotInited and Blocked are the only states in which Select and Deselect leave focus and color
    /// alone.
    /// </summary>
    public static bool IsSelectable(this ConstructorSquatGUIState state)
    {
        return state != ConstructorSquatGUIState.NotInited &&
               state != ConstructorSquatGUIState.Blocked;
    }
}
