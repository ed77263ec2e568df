/*
 * Exposes battle operations to game code. Each call takes the endpoint from ServerAPI.Instance,
 * turns integer ids into strings and forwards to a BattleDataServer component. Results return
 * asynchronously through the handlers.
 */
using System;
using CSR.BackEnd;
using UnityEngine;

public class BattleDataService : DataService
{
	private BattleDataServer battleDataServer;

	private void Awake()
	{
		// The server component exists only after Awake, so calls made earlier find it null.
		battleDataServer = gameObject.AddComponent<BattleDataServer>();
	}

	public void GetPlayerBattles(Action<BattleDataModel[]> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.GetPlayerBattles;
		battleDataServer.GetPlayerBattles(url, successHandler, failureHandler);
	}

	public void GetArmyBattles(int armyId, Action<BattleDataModel[]> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.GetArmyBattles;
		// For example, armyId 12 is sent as "12".
		battleDataServer.GetArmyBattles(url, armyId.ToString(), successHandler, failureHandler);
	}

	public void GetBattle(int battleId, Action<BattleDataModel> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.GetBattle;
		battleDataServer.GetBattle(url, battleId.ToString(), successHandler, failureHandler);
	}

	public void CreateBattle(CreateBattleRequest createBattleRequest, Action<BattleDataModel> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.CreateBattle;
		battleDataServer.CreateBattle(url, createBattleRequest, successHandler, failureHandler);
	}

	public void FinishBattle(FinishBattleRequest finishBattleRequest, Action<BattleDataModel> successHandler, Action<string> failureHandler)
	{
		string url = ServerAPI.Instance.FinishBattle;
		battleDataServer.FinishBattle(url, finishBattleRequest, successHandler, failureHandler);
	}
}
