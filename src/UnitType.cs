/// <summary>
/// Kinds of unit; sent as an int, as a byte in URLs and parsed by name. Arrays are sized by the names and indexed by the value.
/// </summary>
public enum UnitType
{
    ALL,
    Hero,
    Constructor,
    Artillery,
    Harvester,
    Infantry,
    CombatUnit,
    Cavalry,
}
