/*
 * Pairs a unit type with a count. GetEmptyList returns one entry per UnitType value, in the order
 * Enum.GetValues gives them, each with a count of 0.
 */
using System.Collections.Generic;

public struct UnitNameAndCount
{
    public UnitType UnitName { get; set; }
    public int Count { get; set; }

    public UnitNameAndCount(UnitType unitName, int count)
    {
        UnitName = unitName;
        Count = count;
    }

    public static List<UnitNameAndCount> GetEmptyList()
    {
        List<UnitNameAndCount> namesAndCounts = new List<UnitNameAndCount>();
        UnitType[] unitTypes = (UnitType[])System.Enum.GetValues(typeof(UnitType));
        for (int i = 0; i < unitTypes.Length; i++)
        {
            namesAndCounts.Add(new UnitNameAndCount() { UnitName = unitTypes[i], Count = 0 } );
        }

        return namesAndCounts;
    }
}
