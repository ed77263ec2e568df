/// <summary>
/// Names a new unit blueprint of a player.
/// </summary>
[System.Serializable]
public class CreateUnitBlueprintRequest
{
    public int playerId;
    public string blueprintName;
}
