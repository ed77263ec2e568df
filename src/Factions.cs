/// <summary>
/// The side a player fights for, as the user stats name it.
/// </summary>
public enum Factions
{
    None,
    IronCrusade,
}
