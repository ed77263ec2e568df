/*
 * Sends match requests as coroutines on the DataServer base. Responses are converted into
 * MatchDataModel through the factory matching each response type. The id string always follows the
 * URL, and a failure message goes straight to the failure handler. FinishMatch and KillMatch give
 * their success handlers no data.
 */
using System;
using CSR.BackEnd;
using UnityEngine;

public class MatchDataServer : DataServer
{
	public void GetPlayerMatches(string url, Action<MatchDataModel> successhandler, Action<string> failureHandler)
	{
		// Hands the success handler one match model built from the response.
		StartCoroutine(DoGetRequest<GetPlayerMatchesResponse>(url, response => { successhandler.Invoke(MatchDataModel.FromGetPlayerMatchesResponse(response)); }, failureHandler));
	}

	public void GetMatch(string url, string matchId, Action<MatchDataModel> successhandler, Action<string> failureHandler)
	{
		StartCoroutine(DoGetRequest<GetMatchResponse>(url, matchId, response => { successhandler.Invoke(MatchDataModel.FromGetMatchResponse(response)); }, failureHandler));
	}

    public void JoinMatch(string url, string arenaId, Action<MatchDataModel> successhandler, Action<string> failureHandler)
    {
        // The arena id goes in the URL suffix and no request body is sent.
        StartCoroutine(base.DoPostRequest<JoinMatchResponse>(url, arenaId, response => { successhandler.Invoke(MatchDataModel.FromJoinMatchResponse(response)); }, failureHandler));
    }

    public void OpenMatch(string url, string matchId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        // The match id string follows the URL; the reply becomes a fresh model.
        StartCoroutine(DoPostRequest<OpenMatchResponse>(url, matchId, response => { successHandler.Invoke(MatchDataModel.FromOpenMatchResponse(response)); }, failureHandler));
    }

    public void StartMatch(string url, string matchId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        StartCoroutine(DoPostRequest<StartMatchResponse>(url, matchId, response => { successHandler.Invoke(MatchDataModel.FromStartMatchResponse(response)); }, failureHandler));
    }

	/// <summary>
	/// Uses its own base routine and posts the signed request object instead of an id.
	/// </summary>
	public void FinishMatch(string url, FinishMatchRequest finishMatchRequest, Action successHandler, Action<string> failureHandler)
	{
            StartCoroutine(DoPostRequestFinishMatch(url, finishMatchRequest, successHandler, failureHandler));
	}

    public void RemovePlayer(string url, string matchId, Action<MatchDataModel> successHandler, Action<string> failureHandler)
    {
        StartCoroutine(DoPostRequest<RemovePlayerResponse>(url, matchId, response => { successHandler.Invoke(MatchDataModel.FromRemovePlayerResponce(response)); }, failureHandler));
    }

    /// <summary>
    /// Sent as a delete request rather than a post; success carries no payload.
    /// </summary>
    public void KillMatch(string url, string matchId, Action successHandler, Action<string> failureHandler)
    {
        StartCoroutine(DoDeleteRequest(url, matchId, successHandler, failureHandler));
    }
}
