/// <summary>
/// Rules on unit types shared by the hangar, the part catalog and the squad dock.
/// </summary>
public static class UnitTypeExtentions
{
    /// <summary>
    /// The squads that fight: infantry, artillery and cavalry.
    /// </summary>
    public static bool IsCombatUnit(this UnitType unitType)
    {
        return unitType == UnitType.Infantry || unitType == UnitType.Artillery || unitType == UnitType.Cavalry;
    }

    /// <summary>
    /// True when a part of the first type fits a unit of the second; ALL fits every unit.
    /// </summary>
    public static bool Compar(UnitType partType, UnitType unitType)
    {
        return partType == unitType || partType == UnitType.ALL;
    }
}
