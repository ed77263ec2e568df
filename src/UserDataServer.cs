/*
 * Issues user-related HTTP requests through DataServer's coroutine helpers. Token and registration
 * requests are POSTs, while profile, token-by-name and user-list requests are GETs.
 * BearerTockenResponse is the serializable shape of a token reply, carrying the token and its
 * signing key. GetMe and GetUsers wrap the success handler so raw response records become
 * UserDataModel objects first. Token and registration replies reach their handlers unchanged.
 */
using UnityEngine;

[System.Serializable]
public class BearerTockenResponse
{
    public string token;
    public string signingKey;
}


public class UserDataServer : DataServer 
{
    public void GetToken(string url, GetTokenRequest getTokenRequest, System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        StartCoroutine(DoPostRequest(url, getTokenRequest, successhandler, failureHandler));
    }

    public void Register(string url, RegisterRequest registerRequest, System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        StartCoroutine(DoPostRequest(url, registerRequest, successhandler, failureHandler));
    }

    public void GetMe(string url, System.Action<UserDataModel> successhandler, System.Action<string> failureHandler)
    {
        StartCoroutine(
            DoGetRequest(
                url, (GetUsersResponse response) => successhandler.Invoke(UserDataModel.FromGetUserResponse(response)),
                failureHandler));
    }

    /// <summary>
    /// This overload passes the username string straight to DoGetRequest instead of posting a
    /// request body.
    /// </summary>
    public void GetToken(string url, string username, System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        StartCoroutine(DoGetRequest(url, username, successhandler, failureHandler));
    }

    public void GetUsers(string url, System.Action<UserDataModel[]> successhandler, System.Action<string> failureHandler)
    {
        StartCoroutine(
            DoGetRequest(
                url, (GetUsersResponse[] response) => successhandler.Invoke(UserDataModel.FromGetUsersResponse(response)),
                failureHandler));

    }
}
