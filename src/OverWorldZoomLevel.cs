/// <summary>
/// How far the overworld is zoomed in: the planet, a region, an arena.
/// </summary>
public enum OverWorldZoomLevel
{
    Planet,
    Region,
    Arena,
}
