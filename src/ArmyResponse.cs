/// <summary>
/// An army of the player as the server sends it.
/// </summary>
[System.Serializable]
public class ArmyResponse
{
    public int id;
    public int[] unitPartIds;
    public int slot;
    public int unitCount;
    public UnitType unitType;
}
