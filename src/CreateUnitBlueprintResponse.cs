/// <summary>
/// The unit blueprint the server created.
/// </summary>
[System.Serializable]
public class CreateUnitBlueprintResponse
{
    public int blueprintId;
    public int playerId;
    public string blueprintName;
}
