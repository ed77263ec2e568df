/*
 * Serializable unit-creation request: army id, unit name, health and the parts array as given.
 */
using System;

[Serializable]
public struct CreateUnitRequest
{
	public int armyId;
	public string unitName;
	public int health;
	public UnitPartDataModel[] unitParts;

	public CreateUnitRequest(int armyId, string unitName, int health, UnitPartDataModel[] unitParts)
	{
		this.armyId = armyId;
		this.unitName = unitName;
		this.health = health;
		this.unitParts = unitParts;
	}
}
