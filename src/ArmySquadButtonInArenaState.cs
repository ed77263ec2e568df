/// <summary>
/// Resting state of a placed army's button. Only Select does anything: it moves to the focused
/// state, which AwakeState looks up on the same GameObject.
/// </summary>
public class ArmySquadButtonInArenaState : ArmySquadButtonState
{
    private ArmySquadButtonFocusedState focusedState;

    public override void DeSelect()
    {
    }

    public override void EnterState()
    {
    }

    public override void ExitState()
    {
    }

    public override void Select()
    {
        TransitionState(focusedState);
    }

    public override void UpdateState()
    {
    }

    public override void ReSelect()
    {
    }

    protected override void AwakeState()
    {
        focusedState = GetComponent<ArmySquadButtonFocusedState>();
    }
}
