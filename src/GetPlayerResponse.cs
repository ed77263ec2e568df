/// <summary>
/// A player as the server sends it: resources, faction, elite status, stats and level.
/// </summary>
[System.Serializable]
public class GetPlayerResponse
{
    public int id;
    public EliteStatus eliteStatus;
    public int armiesKilled;
    public int heroeskilled;
    public int matchesPlayed;
    public int uranium;
    public int fuel;
    public int scrap;
    public string countryCode;
    public int[] purchasedUnitPartIds;
    public Faction faction;
    public int xp;
    public int tier;
    public GetLevelsResponce level;
}
