public static class UnitTypeExtensions
{
    /// <summary>
    /// Fighting units: infantry, cavalry, artillery and combat units; heroes, constructors and harvesters are not.
    /// </summary>
    public static bool IsCombatUnit(this UnitType unitType)
    {
        return unitType == UnitType.Infantry || unitType == UnitType.Cavalry || unitType == UnitType.Artillery || unitType == UnitType.CombatUnit;
    }
}
