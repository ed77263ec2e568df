/// <summary>
/// State in which the army is focused. Entering focuses it and makes it the dock's selected squad,
/// reselecting focuses it again, and deselecting drops focus and returns to the in-arena state
/// found on the same GameObject.
/// </summary>
public class ArmySquadButtonFocusedState : ArmySquadButtonState
{
    private ArmySquadButtonInArenaState inArenaState;

    public override void DeSelect()
    {
        button.Army.LoseFocus();
        TransitionState(inArenaState);
    }

    public override void EnterState()
    {
        FocusSquad(button.Army);
        squadDock.SelectedSquad = button.Army;
    }

    public override void ExitState()
    {
        button.Army.LoseFocus();
    }

    public override void Select()
    {
    }

    public override void UpdateState()
    {
    }

    public override void ReSelect()
    {
        FocusSquad(button.Army);
    }

    protected override void AwakeState()
    {
        inArenaState = GetComponent<ArmySquadButtonInArenaState>();
    }
}
