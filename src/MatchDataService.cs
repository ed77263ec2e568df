/*
 * Gives game code match operations and holds session state: the active match id and a second
 * player that other code sets and reads. Awake adds the MatchDataServer, and Start caches the
 * ServerAPI from the dependency container. Every request reads that cached API, so calls made
 * before Start runs find serverAPI null. The one-argument FinishMatch wires in default handlers.
 * On success, the default handler tells the shared User to update after the match.
 */
using System;
using CSR;
using CSR.BackEnd;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MatchDataService : DataService
{
    private MatchDataServer matchDataServer;

    /// <summary>
    /// Stays 0 until some caller sets ActiveMatchId.
    /// </summary>
    private int activeMatchId;
    private UserDataModel player2;
    /// <summary>
    /// Assigned in Start, not Awake, so it is null during other objects' Awake.
    /// </summary>
    ServerAPI serverAPI;

    public int ActiveMatchId { get => activeMatchId; set => activeMatchId = value; }
    public UserDataModel Player2 { get => player2; set => player2 = value; }

    private void Awake()
    {
        matchDataServer = gameObject.AddComponent<MatchDataServer>();
    }

    private void Start()
    {
        serverAPI = DependenciesContainer.Instance.ServerAPI;
    }

    public void GetPlayerMatches(Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        var url = serverAPI.GetPlayerMatches;
        matchDataServer.GetPlayerMatches(url, successHandler, failureHandler);
    }

    public void JoinMatch(int arenaId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        var url = serverAPI.JoinMatch;
        // For example, arena 3 is sent as the URL suffix "3".
        matchDataServer.JoinMatch(url, arenaId.ToString(), successHandler, failureHandler);
    }

    public void OpenMatch(int matchId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        var url = serverAPI.OpenMatch;
        matchDataServer.OpenMatch(url, matchId.ToString(), successHandler, failureHandler);
    }

    public void StartMatch(int matchId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        var url = serverAPI.StartMatch;
        matchDataServer.StartMatch(url, matchId.ToString(), successHandler, failureHandler);
    }

    public void FinishMatch(FinishMatchRequest finishMatchRequest, Action successHandler, Action<string> failureHandler)
    {
        string url = serverAPI.FinishMatch;
        matchDataServer.FinishMatch(url, finishMatchRequest, successHandler, failureHandler);
    }

    /// <summary>
    /// Convenience form whose success and failure go to ExitSucces and ExitFailure.
    /// </summary>
    public void FinishMatch(FinishMatchRequest finishMatchRequest)
    {
        FinishMatch(finishMatchRequest, ExitSucces, ExitFailure);
    }


    public void RemovePlayer(int matchId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        var url = serverAPI.RemovePlayer;
        matchDataServer.RemovePlayer(url, matchId.ToString(), successHandler, failureHandler);
    }

    public void KillMatch(int matchId, Action successHandler, Action<string> failureHandler)
    {
        var url = serverAPI.KillMatch;
        matchDataServer.KillMatch(url, matchId.ToString(), successHandler, failureHandler);
    }

    public void ExitSucces()
    {
        Debug.Log("ExitSucces");
        // Runs only after the server accepts the finish request.
        DependenciesContainer.Instance.User.UpdateOnFinishMach();
    }

    public void ExitFailure(string message)
    {
            Debug.LogError("Error Exiting" + message);
    }
}
