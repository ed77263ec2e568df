/*
 * Issues battle requests as coroutines on the DataServer base and converts each BattleResponse, or
 * array of them, into BattleDataModel before calling the success handler. The list and single
 * lookups pass an id string after the URL. Create and finish send their request objects instead.
 * Failure messages go to the handler unchanged.
 */
using System;
using CSR.BackEnd;
using UnityEngine;

public class BattleDataServer : DataServer
{
	public void GetPlayerBattles(string url, Action<BattleDataModel[]> successHandler, Action<string> failureHandler)
	{
		// The lambda receives an array and converts it in order.
		StartCoroutine(DoGetRequest<BattleResponse>(url, response => { successHandler.Invoke(BattleDataModel.FromBattlesResponse(response)); }, failureHandler));
	}

	public void GetArmyBattles(string url, string armyId, Action<BattleDataModel[]> successHandler, Action<string> failureHandler)
	{
		// The army id string follows the URL; the result is every battle that the response lists.
		StartCoroutine(DoGetRequest<BattleResponse>(url, armyId, response => { successHandler.Invoke(BattleDataModel.FromBattlesResponse(response)); }, failureHandler));
	}

	public void GetBattle(string url, string battleId, Action<BattleDataModel> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoGetRequest<BattleResponse>(url, battleId, response => { successHandler.Invoke(BattleDataModel.FromBattleResponse(response)); }, failureHandler));
	}

	public void CreateBattle(string url, CreateBattleRequest createBattleRequest, Action<BattleDataModel> successHandler, Action<string> failureHandler)
	{
		// The request object is handed to the base post call; the single-type-argument overload
		// only names the response type.
		StartCoroutine(DoPostRequest<BattleResponse>(url, createBattleRequest,
			response => { successHandler.Invoke(BattleDataModel.FromBattleResponse(response)); }, failureHandler));
	}

	public void FinishBattle(string url, FinishBattleRequest finishBattleRequest, Action<BattleDataModel> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoPostRequest<BattleResponse>(url, finishBattleRequest,
			response => { successHandler.Invoke(BattleDataModel.FromBattleResponse(response)); }, failureHandler));
	}
}
