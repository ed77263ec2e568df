/// <summary>
/// End state of the button. Entering it swaps the button for its killed graphic, and no method here
/// moves to another state.
/// </summary>
public class ArmySquadButtonKilledState : ArmySquadButtonState
{
    public override void DeSelect()
    {
    }

    public override void EnterState()
    {
        button.SetKilled();
    }

    public override void ExitState()
    {
    }

    public override void Select()
    {
    }

    public override void UpdateState()
    {
    }

    public override void ReSelect()
    {
    }

    protected override void AwakeState()
    {
    }
}
