/// <summary>
/// What a tap on the field does: nothing, place the selected squad, or control the focused squad.
/// </summary>
public enum PlayerInputState
{
    Blocked,
    PlaceSquad,
    ControlSquad
}
