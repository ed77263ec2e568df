/// <summary>
/// The state of an army that stands or walks: it walks the path it enters with, and each new path given.
/// </summary>
public class ArmyDefaultState : ArmyState
{
    public override ArmyStateType ArmyStateName => ArmyStateType.DEFAULT;

    public override void EnterState(FieldPath path)
    {
        if (path != null && !path.IsEmpty)
        {
            Move(path);
        }
    }

    public override void ExitState()
    {
    }

    public override void UpdateState()
    {
    }

    public override void Move(FieldPath path)
    {
        armyStats.Moving = true;
        MoveAction(path, () => { }, () => armyStats.Moving = false);
    }
}
