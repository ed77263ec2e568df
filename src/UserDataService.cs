/*
 * Exposes user operations that look up each endpoint URL in the server API settings and forward
 * the call to a UserDataServer component. Awake adds that component, and the UserDataServer
 * property adds one on first use if the field is still null. SetMockBearerToken logs in with the
 * mock name and password from the settings. On success it stores the bearer header, sets the
 * user's credentials and saves them through the user repository. On failure it writes the message
 * to the error log.
 */
using UnityEngine;

public class UserDataService : DataService
{
    private UserDataServer userDataServer;

    private void Awake()
    {
        userDataServer = gameObject.AddComponent<UserDataServer>();
    }

    private UserDataServer UserDataServer
    {
        get
        {
            if (userDataServer == null)
            {

                userDataServer = gameObject.AddComponent<UserDataServer>();
            }

            return userDataServer;
        }
    }

    public void SetMockBearerToken()
    {
        GetMockToken(MockLoggedInSuccess, (string response) => Debug.LogError(response));
    }

    /// <summary>
    /// There are two GetToken overloads: this one posts a name and password, and the one below
    /// sends only a username by GET.
    /// </summary>
    public void GetToken(GetTokenRequest getTokenRequest, System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.GetToken;
        UserDataServer.GetToken(url, getTokenRequest, successhandler, failureHandler);
    }

    public void GetMockToken(System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        GetTokenRequest getTokenRequest = new GetTokenRequest
        {
            userName = DependenciesContainer.Instance.ServerAPI.MockUserName,
            password = DependenciesContainer.Instance.ServerAPI.MockUserPassword
        };

        GetToken(getTokenRequest, successhandler, failureHandler);
    }

    public void Register(RegisterRequest registerRequest, System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.Register;
        UserDataServer.Register(url, registerRequest, successhandler, failureHandler);
    }

    public void GetMe(System.Action<UserDataModel> successhandler, System.Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.GetMe;
        UserDataServer.GetMe(url, successhandler, failureHandler);
    }

    public void GetToken(string username, System.Action<BearerTockenResponse> successhandler, System.Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.GetToken;
        UserDataServer.GetToken(url, username, successhandler, failureHandler);
    }

    public void GetUsers(System.Action<UserDataModel[]> successhandler, System.Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.GetUsers;
        UserDataServer.GetUsers(url, successhandler, failureHandler);
    }

    private void MockLoggedInSuccess(BearerTockenResponse bearerTocken)
    {
        // The stored header value is the token prefixed with "Bearer " and a space.
        DependenciesContainer.Instance.ServerAPI.BearerToken = "Bearer " + bearerTocken.token;
        DependenciesContainer.Instance.User.UserCredentials = new UserCredentials(bearerTocken.token, bearerTocken.signingKey);
        // This saves the credentials just assigned, which the User getter now returns from its
        // field instead of loading them from the repository.
        DependenciesContainer.Instance.User.UserReposetory.SaveUserCredentials(DependenciesContainer.Instance.User.UserCredentials);
    }
}
