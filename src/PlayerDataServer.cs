/*
 * Sends player and blueprint requests through the DataServer base's request coroutines, each
 * started on this component. The player calls (update, buy unit part, buy resource) send a signed
 * body and turn the returned player response into a PlayerDataModel before calling the success
 * handler. Blueprint calls pass the response through unchanged, and delete reports only success.
 * Failure handlers go straight to the base coroutines, and destroying or deactivating this
 * GameObject stops pending requests so that no handler runs.
 */
using System;
using UnityEngine;

public class PlayerDataServer : DataServer
{
	public void UpdatePlayer(string url, SignedModel updatePlayerRequest, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		// The update uses PUT. Buying a unit part or a resource uses POST with the same response
		// type.
		StartCoroutine(DoPutRequest<GetPlayerResponse>(url, updatePlayerRequest, (response) =>
		{
			successHandler(PlayerDataModel.FromResponse(response));
		}, failureHandler));
	}

	public void BuyUnitPart(string url, SignedModel buyUnitPartRequest, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoPostRequest<GetPlayerResponse>(url, buyUnitPartRequest, (response) =>
		{
			successHandler(PlayerDataModel.FromResponse(response));
		}, failureHandler));
	}

	public void BuyResource(string url, SignedModel buyResourceRequest, Action<PlayerDataModel> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoPostRequest<GetPlayerResponse>(url, buyResourceRequest, (response) =>
		{
			successHandler(PlayerDataModel.FromResponse(response));
		}, failureHandler));
	}

	public void GetPlayerBlueprint(string url, string blueprintId, Action<GetplayerBlueprintResponce> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoGetRequest<GetplayerBlueprintResponce>(url, blueprintId, (response) =>
		{
			successHandler(response);
		}, failureHandler));

	}



    public void GetPlayerBlueprintByUnitType(string url, string unitType, Action<GetplayerBlueprintResponce> successHandler, Action<string> failureHandler)
    {
        StartCoroutine(DoGetRequest<GetplayerBlueprintResponce>(url, unitType, (response) =>
        {
            successHandler(response);
        }, failureHandler));

    }

    public void CreatePlayerBlueprint(string url, CreatePlayerBlueprintRequest createPlayerBluepintRequest, Action<GetplayerBlueprintResponce> successHandler, Action<string> failureHandler)
	{

		// This overload names the body type explicitly, because the body is a plain
		// CreatePlayerBlueprintRequest rather than a SignedModel.
		StartCoroutine(DoPostRequest<CreatePlayerBlueprintRequest, GetplayerBlueprintResponce>(url, createPlayerBluepintRequest, (response) =>
		{
            successHandler(response);

        }, failureHandler));
	}

	public void DeletePlayerBlueprint(string url, string blueprintId, Action successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoDeleteRequest(url, blueprintId, successHandler, failureHandler));
	}
}
