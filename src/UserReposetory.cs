using UnityEngine;

/// <summary>
/// Keeps the user's credentials in PlayerPrefs, so they survive a restart.
/// </summary>
public class UserReposetory : ScriptableObject
{
    private const string CredentialsKey = "UserCredentials";

    public UserCredentials LoadUserCredentials()
    {
        return JsonUtility.FromJson<UserCredentials>(PlayerPrefs.GetString(CredentialsKey, ""));
    }

    public void SaveUserCredentials(UserCredentials userCredentials)
    {
        PlayerPrefs.SetString(CredentialsKey, JsonUtility.ToJson(userCredentials));
        PlayerPrefs.Save();
    }
}
