/*
 * Fetches one arena with the inherited GET coroutine and hands the caller an ArenaDataModel built
 * from the response, or the failure message.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;


public class ArenaDataServer : DataServer
{
    public void GetArena(string url, string arenaId, Action<ArenaDataModel> successHandler, Action<string> failureHandler)
    {
        StartCoroutine(DoGetRequest(url, arenaId, (GetArenaResponse response) =>
        {
            successHandler(ArenaDataModel.FromGetArenaResponse(response));
        }, failureHandler));
    }
}
