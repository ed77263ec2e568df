/*
 * Resolves the arena endpoint from the dependency container and delegates the fetch to an
 * ArenaDataServer it adds to its own GameObject; ActiveArenaId is only stored here, not sent.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;


public class ArenaDataService : DataService
{
    private ArenaDataServer arenaDataServer;

    private int activeArena;

    public int ActiveArenaId { get => activeArena; set => activeArena = value; }

    private void Awake()
    {
        arenaDataServer = gameObject.AddComponent<ArenaDataServer>();
    }

    public void GetArena(int arenaId, Action<ArenaDataModel> successHandler, Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.GetArena;
        arenaDataServer.GetArena(url, arenaId.ToString(), successHandler, failureHandler);
    }
}
