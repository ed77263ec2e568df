/*
 * Gives callers army operations by id or request object. It looks up each endpoint on
 * ServerAPI.Instance and forwards to an ArmyDataServer component. Ids are turned into strings
 * before they are sent. Results and errors reach the caller's handlers asynchronously.
 */
using System;
using UnityEngine;

public class ArmyDataService : DataService
{
	private ArmyDataServer armyDataServer;

	private void Awake()
	{
		// The server component is added in Awake, so calling any method before Awake runs fails
		// with a null armyDataServer.
		armyDataServer = gameObject.AddComponent<ArmyDataServer>();
	}

	public void GetPlayerArmies(Action<ArmyDataModel[]> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.GetPlayerArmies;
		armyDataServer.GetPlayerArmies(url, successHandler, failureHandler);
	}

	public void CreateArmyFromBlueprint(ArmyBlueprintRequest armyBlueprintRequest, Action<ArmyDataModel> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.CreateArmyFromBlueprint;
		armyDataServer.CreateArmyFromBlueprint(url, armyBlueprintRequest, successHandler, failureHandler);
	}

	public void CreateArmy(CreateArmyRequest createArmyRequest, Action<ArmyDataModel> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.CreateArmy;
		armyDataServer.CreateArmy(url, createArmyRequest, successHandler, failureHandler);
	}

	public void KillArmy(int armyId, Action successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.KillArmy;
		armyDataServer.KillArmy(url, armyId.ToString(), successHandler, failureHandler);
	}

	public void AddUnits(int armyId, int count, Action<ArmyDataModel> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.AddUnits;
		// For example, armyId 5 and count 2 give "5?count=2", which travels with the AddUnits URL.
		string urlExtended = armyId + "?count=" + count;
		armyDataServer.AddUnits(url, urlExtended, successHandler, failureHandler);
	}
}
