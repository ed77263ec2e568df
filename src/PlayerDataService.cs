/*
 * Gives game code one call per player endpoint. Each method looks up its URL on
 * DependenciesContainer.Instance.ServerAPI and forwards to the PlayerDataServer that Awake adds to
 * this GameObject, so no call works before Awake has run. The resource and faction updates build a
 * full UpdatePlayerRequest from the current user's PlayerDataModel and user name and replace only
 * the changed values, because the server receives totals rather than differences. Results and
 * errors come back later through the handlers.
 */
using System;
using UnityEngine;

public class PlayerDataService : DataService
{
	private PlayerDataServer playerDataServer;

	private void Awake()
	{
		playerDataServer = gameObject.AddComponent<PlayerDataServer>();
	}

	/// <summary>
	/// The request is sent exactly as given. Unlike the methods below, nothing is filled in from
	/// the current user.
	/// </summary>
	public void UpdatePlayer(UpdatePlayerRequest updatePlayerRequest, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.UpdatePlayer;

		playerDataServer.UpdatePlayer(url, updatePlayerRequest, successHandler, failureHandler);
	}

	/// <summary>
	/// scrap, fuel and uranium are the new totals, not amounts to add: a player at 50 fuel who
	/// earned 10 must pass 60. Name, country and faction are copied from the current user so that
	/// the update keeps them.
	/// </summary>
	public void UpdateResources(int scrap, int fuel, int uranium, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.UpdatePlayer;

		var playerDataModel = DependenciesContainer.Instance.User.PlayerDataModel;
		var updatePlayerRequest = new UpdatePlayerRequest
		{
			displayName = DependenciesContainer.Instance.UserDataModel.UserName,
			countryCode = playerDataModel.countryCode,
			fuel = fuel,
			scrap = scrap,
			uranium = uranium,
			faction = (int)playerDataModel.faction
		};
		playerDataServer.UpdatePlayer(url, updatePlayerRequest, successHandler, failureHandler);
	}

	public void UpdateFaction(Faction faction, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.UpdatePlayer;

		var playerDataModel = DependenciesContainer.Instance.User.PlayerDataModel;
		// Only the faction changes. Resources are resent at their current local values, so local
		// changes not yet sent go along with this update.
		var updatePlayerRequest = new UpdatePlayerRequest
		{
			displayName = DependenciesContainer.Instance.UserDataModel.UserName,
			countryCode = playerDataModel.countryCode,
			fuel = playerDataModel.fuel,
			scrap = playerDataModel.scrap,
			uranium = playerDataModel.uranium,
			faction = (int)faction
		};
		playerDataServer.UpdatePlayer(url, updatePlayerRequest, successHandler, failureHandler);
	}

	public void UpdateResources(PlayerDataModel playerDataModel, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		// Only the three resources come from the argument. Name, country and faction still come
		// from the container's current user, not from playerDataModel.
		UpdateResources(playerDataModel.scrap, playerDataModel.fuel, playerDataModel.uranium, successHandler, failureHandler);
	}

	public void BuyUnitPart(BuyUnitPartRequest buyUnitPartRequest, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.BuyUnitPart;
		playerDataServer.BuyUnitPart(url, buyUnitPartRequest, successHandler, failureHandler);
	}

	public void BuyResource(BuyResourceRequest buyResourceRequest, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.BuyResource;
		playerDataServer.BuyResource(url, buyResourceRequest, successHandler, failureHandler);
	}

	public void GetPlayerBlueprint(string blueprintId, Action<GetplayerBlueprintResponce> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.GetPlayerBlueprint;
		playerDataServer.GetPlayerBlueprint(url, blueprintId, successHandler, failureHandler);
	}

	public void GetPlayerBlueprintByUnitType(UnitType unitType, Action<GetplayerBlueprintResponce> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.GetPlayerBlueprintByUnitType;
		// The unit type is sent as the decimal text of its byte value; a value of 3 becomes "3".
		playerDataServer.GetPlayerBlueprintByUnitType(url, ((byte)unitType).ToString(), successHandler, failureHandler);
	}

	public void CreatePlayerBlueprint(CreatePlayerBlueprintRequest createPlayerBluepintRequest, Action<GetplayerBlueprintResponce> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.CreatePlayerBlueprint;
		playerDataServer.CreatePlayerBlueprint(url, createPlayerBluepintRequest, successHandler, failureHandler);
	}

	public void DeletePlayerBlueprint(string blueprintId, Action successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.DeletePlayerBlueprint;
		playerDataServer.DeletePlayerBlueprint(url, blueprintId, successHandler, failureHandler);
	}
}
