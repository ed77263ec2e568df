/*
 * Asset storing the signed-in user's credentials and token. LogIn replaces both, and IsLoggedIn
 * checks only whether the token is non-null.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Accounts and Settings/UserAccount")]
public class UserAccount : ScriptableObject
{
    [SerializeField]
    private UserAccountCredentials credentials;

    [SerializeField]
    private string token;

    public UserAccountCredentials Credentials { get { return credentials; } }

    public string Token { get { return this.token; } }

    public bool IsLoggedIn { get { return this.token != null; } }

    public void LogIn(UserAccountCredentials credentials, string token)
    {
        this.credentials = credentials;
        this.token = token;
    }
}
