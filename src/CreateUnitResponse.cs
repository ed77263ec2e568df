/// <summary>
/// A unit the server created in an army, with its parts.
/// </summary>
[System.Serializable]
public class CreateUnitResponse
{
    public int unitId;
    public int armyId;
    public string unitName;
    public int health;
    public UnitPartDataModel[] unitParts;
}
