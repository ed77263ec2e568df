/*
 * Serializable unit blueprint with id, owning player and name. It converts to a create request and
 * back from a create response.
 */
using System;

[Serializable]
public struct UnitBlueprintDataModel
{
	public int unitBlueprintId;
	public int playerId;
	public string blueprintName;

	public UnitBlueprintDataModel(int unitBlueprintId, int playerId, string blueprintName)
	{
		this.unitBlueprintId = unitBlueprintId;
		this.playerId = playerId;
		this.blueprintName = blueprintName;
	}

	/// <summary>
	/// Only player and name go into the request; the blueprint id is not copied.
	/// </summary>
	public CreateUnitBlueprintRequest ToCreateUnitBlueprintRequest()
	{
		return new CreateUnitBlueprintRequest()
		{
			playerId = playerId,
			blueprintName = blueprintName
		};
	}

	public static UnitBlueprintDataModel FromCreateUnitBlueprintResponse(CreateUnitBlueprintResponse response)
	{
		// The response's blueprintId fills unitBlueprintId.
		return new UnitBlueprintDataModel(response.blueprintId, response.playerId, response.blueprintName);
	}
}
