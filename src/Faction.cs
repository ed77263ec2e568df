/// <summary>
/// The side a player fights for.
/// </summary>
public enum Faction
{
    None,
    IronCrusade,
}
