/*
 * Fetches the level table and gives the success handler an array indexed by level number.
 */
using System;
using CSR;
using CSR.BackEnd;
using UnityEngine;

public class levelsDataServer : DataServer
{
	public void GetLevels(string url, Action<LevelingDataModel[]> successHandler, Action<string> failureHandler)
	{
		StartCoroutine(DoGetRequest<GetLevelsResponce>(url, response => { successHandler.Invoke(LevelingDataModel.FromGetLevelsResponse(response)); }, failureHandler));
	}
}
