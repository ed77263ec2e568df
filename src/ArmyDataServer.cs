/*
 * Sends army requests to the backend, with each call running as a coroutine on the DataServer
 * base. On success, each ArmyResponse is turned into an ArmyDataModel before the caller's handler
 * runs, and failure messages pass through unchanged. KillArmy's success handler gets no data.
 */
using System;
using CSR;
using CSR.BackEnd;
using UnityEngine;

public class ArmyDataServer : DataServer
{
	public void GetPlayerArmies(string url, Action<ArmyDataModel[]> successHandler, Action<string> failureHandler)
	{
		// The base delivers an array here, and it is converted element by element in order.
		StartCoroutine(DoGetRequest<ArmyResponse>(url, response => { successHandler.Invoke(ArmyDataModel.FromArmysResponse(response)); }, failureHandler));
	}

	public void CreateArmyFromBlueprint(string url, ArmyBlueprintRequest armyBlueprintRequest, Action<ArmyDataModel> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoPostRequest<ArmyBlueprintRequest, ArmyResponse>(url, armyBlueprintRequest,
			response => { successHandler.Invoke(ArmyDataModel.FromArmyResponse(response)); }, failureHandler)
		);
	}

	public void CreateArmy(string url, CreateArmyRequest createArmyRequest, Action<ArmyDataModel> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoPostRequest<CreateArmyRequest, ArmyResponse>(url, createArmyRequest,
			response => { successHandler.Invoke(ArmyDataModel.FromArmyResponse(response)); }, failureHandler)
		);
	}

	public void KillArmy(string url, string armyId, Action successHandler, Action<string> failureHandler)
	{
		// The army id string is posted after the URL with no typed response.
		StartCoroutine(DoPostRequest(url, armyId, successHandler, failureHandler));
	}

	public void AddUnits(string url, string armyId, Action<ArmyDataModel> successHandler, Action<string> failureHandler)
	{
		// armyId is the suffix the service builds, such as "5?count=2", and is passed on
		// unchanged.
		StartCoroutine(DoPostRequest<ArmyResponse>(url, armyId, response => { successHandler.Invoke(ArmyDataModel.FromArmyResponse(response)); }, failureHandler));
	}
}
