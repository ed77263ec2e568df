/// <summary>
/// The resources a player collects and spends. Stored as a byte in the map data.
/// </summary>
public enum ResourceType
{
    Scrap,
    Fuel,
    Uranium
}
