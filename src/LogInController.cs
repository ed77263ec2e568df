using UnityEngine;

/// <summary>
/// Logs in with mail and password: the token goes into ServerAPI, the token and signing key into the
/// user's credentials (which loads the profile), and the overworld is loaded.
/// </summary>
public class LogInController : MonoBehaviour
{
    public void LogIn(string email, string password)
    {
        GetTokenRequest getTokenRequest = new GetTokenRequest { userName = email, password = password };
        DependenciesContainer.Instance.UserDataService.GetToken(getTokenRequest, LoggedIn, LogInFailed);
    }

    /// <summary>
    /// The backend offers no password reset, so the player is told so.
    /// </summary>
    public void ResetPassword()
    {
        PopUpHandler.Instance.ErrorMesg(null, true, "Reset password", "Resetting the password is not available.");
    }

    private void LoggedIn(BearerTockenResponse bearerTocken)
    {
        DependenciesContainer container = DependenciesContainer.Instance;
        container.ServerAPI.BearerToken = "Bearer " + bearerTocken.token;
        container.User.UserCredentials = new UserCredentials(bearerTocken.token, bearerTocken.signingKey);
        container.User.UserReposetory.SaveUserCredentials(container.User.UserCredentials);
        container.SceneAsyncChanger.ChangeNextSceneInt(5);
        container.SceneAsyncChanger.LoadSceneWithAll();
    }

    private void LogInFailed(string message)
    {
        PopUpHandler.Instance.ErrorMesg(null, true, "Log in failed", message);
    }
}
