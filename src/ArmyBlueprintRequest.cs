/// <summary>
/// Creates an army in a slot from a stored blueprint.
/// </summary>
[System.Serializable]
public class ArmyBlueprintRequest
{
    public int blueprintId;
    public int slot;
    public int unitCount;
    public UnitType unitType;
}
