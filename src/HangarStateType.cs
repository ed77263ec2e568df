/// <summary>
/// The hangar screens; UI buttons pass the value as an int to HangarStateMachine.ChangeState.
/// </summary>
public enum HangarStateType
{
    Overview,
    CloseUp,
    Build,
    Blueprint,
    Transition,
}
