/// <summary>
/// The texture set of a map. The editor's dropdown lists the values by casting 0..n-1, so they
/// must stay numbered without gaps.
/// </summary>
public enum Biome
{
    Desert,
    Swamp,
    Snow
}
