/*
 * Fetches the level table. Each GetLevels call adds a new levelsDataServer component and forwards
 * the container's endpoint to it.
 */
using System;
using CSR.BackEnd;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class LevelsDataService : DataService
{
	public void GetLevels(Action<LevelingDataModel[]> successHandler, Action<string> failureHandler)
	{
		string url = DependenciesContainer.Instance.ServerAPI.GetLevels;
		levelsDataServer levelsDataServer = gameObject.AddComponent<levelsDataServer>();
		levelsDataServer.GetLevels(url, successHandler, failureHandler);
	}
}
