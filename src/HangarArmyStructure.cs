/*
 * Holds up to six hangar armies in fixed slots indexed 0 to 5. A slot's army is rebuilt from a
 * unit part container by collecting each part's Id into a new data model. Only artillery, cavalry
 * and infantry data models create an army in the slot.
 */
using System;
using UnityEngine;

public class HangarArmyStructure : MonoBehaviour
{
    private const int armySlotCount = 6;
    private HangarArmy[] armies = new HangarArmy[armySlotCount];
    
    public void CreateArmyFromUnitPartContainer(int index, UnitPartContainer unitPartContainer, Transform position, int nrOfUnits = 1)
    {
        UnitType unitType = unitPartContainer.UnitName;
        int[] ids = new int[unitPartContainer.AllUnitParts.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = unitPartContainer.AllUnitParts[i].UnitPart.Id;
        }
        // For an existing army, the new data model is stored on it, and a fresh army is built in
        // the slot before the old object is destroyed.
        if (armies[index] != null)
        {
            armies[index].ArmyDataModel = ArmyDataModel.Create(index, ids, index, nrOfUnits, unitType);
            GameObject armyObj = armies[index].gameObject;
            CreateArmy(armies[index].ArmyDataModel, index, position);
            Destroy(armyObj);
        }
        else
        {
            CreateArmy(ArmyDataModel.Create(index, ids, index, nrOfUnits, unitType), index, position);
        }
    }

    public void CreateArmy(ArmyDataModel dataModel, int index, Transform position)
    {
        if (dataModel.unitType == UnitType.Artillery || dataModel.unitType == UnitType.Cavalry || dataModel.unitType == UnitType.Infantry)
            armies[index] = HangarArmy.CreateArmy(dataModel, transform, position, index);
    }

    public void AddUnitToArmy(int index, Action OnFormationReached = null)
    {
        armies[index].AddAditionalUnit(OnFormationReached);
    }
    public void AddUnitsToArmy(int index, int count, Action OnFormationReached = null)
    {
        armies[index].AddAditionalUnits(count, OnFormationReached);
    }

    /// <summary>
    /// Sums unit counts over the filled slots; empty slots add nothing, so six empty slots give 0.
    /// </summary>
    public int GetTotalUnitAmount()
    {
        int totalCount = 0;

        foreach (HangarArmy army in armies)
        {
            if (army != null)
            {
                totalCount += army.Units.Count;
            }
        }
        return totalCount;
    }

    /// <summary>
    /// Throws if the slot is empty or the index is outside 0 to 5, and AddUnitToArmy and
    /// AddUnitsToArmy do the same.
    /// </summary>
    public bool GetInPosition(int index) => armies[index].InPosition;

    public HangarArmy[] Armies { get => armies; }
}
