/*
 * Holds one army as the client sees it and builds it from server ArmyResponse objects, one at a
 * time or as a whole array. Create caps the unit count at the squad maximum from the shared
 * dependency container. The build cost stays 0 until SetUnitParts is called.
 */
using System;
using System.Linq;
using UnityEngine.Serialization;

[Serializable]
public class ArmyDataModel : ISquatDataModel
{
	public int id;
	public int scrapCostBuild;
	public int[] unitPartIds;
	public int slot;
	public int unitCount;
	public UnitType unitType;
	private ArmyDataModelState state;

	public ArmyDataModelState State
	{
		set { state = value; }
		get { return state; }
	}

	/// <summary>
	/// Reads whatever the last SetUnitParts call stored.
	/// </summary>
	public int ScrapCost => scrapCostBuild;

	public static ArmyDataModel[] FromArmysResponse(ArmyResponse[] armysResponse)
	{
		// The output keeps the input order; an empty response array gives an empty result.
		ArmyDataModel[] armyDataModels = new ArmyDataModel[armysResponse.Length];
		for (int i = 0; i < armyDataModels.Length; i++)
		{
			armyDataModels[i] = FromArmyResponse(armysResponse[i]);
		}

		return armyDataModels;
	}

	public static ArmyDataModel FromArmyResponse(ArmyResponse armyResponse)
	{
		return Create(armyResponse.id, armyResponse.unitPartIds, armyResponse.slot, armyResponse.unitCount, armyResponse.unitType);
	}

	/// <param name="id">army id</param>
	/// <param name="unitPartIds">list of unit part IDs</param>
	/// <param name="slot">slot of the squad in squad row</param>
	/// <param name="unitCount">amount of units</param>
	/// <param name="unitType">type of the units</param>
	public static ArmyDataModel Create(int id, int[] unitPartIds, int slot, int unitCount, UnitType unitType)
	{
		// The cap applies here: a unitCount of 12 with a squad maximum of 10 is stored as 10.
		return new ArmyDataModel
		{
			id = id,
			unitPartIds = unitPartIds,
			slot = slot,
			unitCount = Math.Min(unitCount, DependenciesContainer.Instance.UnitPartScriptebleObject.MaxUnitsInSquad),
			unitType = unitType
		};
	}

	public void SetUnitParts(UnitPartDataModel[] unitParts)
	{
		CalcBuildScrapCost(unitParts);
	}

	/// <summary>
	/// Sums the per-unit part costs and multiplies by the capped unit count. For example, parts
	/// costing 5, 3 and 2 with unitCount 4 give (5+3+2)*4 = 40, and an empty array gives 0.
	/// </summary>
	private void CalcBuildScrapCost(UnitPartDataModel[] unitParts)
	{
		scrapCostBuild = 0;
		for (int i = 0; i < unitParts.Length; ++i)
		{
			scrapCostBuild += unitParts[i].BuildCost;
		}
		scrapCostBuild = scrapCostBuild * unitCount;
	}
}
