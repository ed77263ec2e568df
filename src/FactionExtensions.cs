/// <summary>
/// Looks up a faction's data in the game's factions asset.
/// </summary>
public static class FactionExtensions
{
    /// <summary>
    /// Null for a faction the asset does not list.
    /// </summary>
    public static FactionData GetFactionData(this Faction faction)
    {
        return DependenciesContainer.Instance.FactionsData.GetFactionData(faction);
    }
}
