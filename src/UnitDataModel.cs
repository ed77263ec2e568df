/*
 * Serializable unit with army, type, health and parts. It converts to and from the create-unit
 * messages.
 */
using System;

[Serializable]
public struct UnitDataModel
{
	public int unitId;
	public int armyId;
	public UnitType unitName;
	public int health;
	public UnitPartDataModel[] unitParts;

	public UnitDataModel(int unitId, int armyId, UnitType unitName, int health, UnitPartDataModel[] unitParts)
	{
		this.unitId = unitId;
		this.armyId = armyId;
		this.unitName = unitName;
		this.health = health;
		this.unitParts = unitParts;
	}

	public CreateUnitRequest ToCreateUnitRequest()
	{
		// The enum goes out as its name, e.g. UnitType.Artillery becomes "Artillery".
		return new CreateUnitRequest(armyId, unitName.ToString(), health, unitParts);
	}

	//{"unitId":151,"armyId":134,"unitName":"Artillery","health":10}
	public static UnitDataModel FromCreateUnitResponse(CreateUnitResponse unitResponse)
	{
		// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
		// UnitType member.
		return new UnitDataModel(unitResponse.unitId, unitResponse.armyId, (UnitType) Enum.Parse(typeof(UnitType), unitResponse.unitName), unitResponse.health, unitResponse.unitParts);
	}
}
