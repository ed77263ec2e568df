/*
 * Holds the signed-in user's data model and credentials and loads the profile from the server. The
 * constructor starts a GetMe request immediately. Ready stays false until that request succeeds
 * and replaces the placeholder model. After a match, UpdateOnFinishMach requests the profile again
 * but copies only leveling data and gained experience into the current player model. Failures are
 * only logged, so Ready remains false after a failed first request.
 */
using UnityEngine;

public class User
{
    UserCredentials userCredentials;
    UserDataModel userDataModel;
    UserReposetory userReposetory;
    private bool getMeReady = false;

    public User()
    {
        userDataModel = new UserDataModel();
        DependenciesContainer.Instance.UserDataService.GetMe(GetMeSucces, GetMeFailure);
    }

    public void UpdateOnFinishMach()
    {
        DependenciesContainer.Instance.UserDataService.GetMe(GetMeFinishMatchSucces, GetMeFailure);
    }

    public UserCredentials UserCredentials
    {
        get
        {
            if (userCredentials != null)
            {
                return userCredentials;
            }
            // When no credentials are set, every read loads them from the repository again without
            // caching the result.
            return UserReposetory.LoadUserCredentials();
        }
        set => userCredentials = value;
    }

    public UserDataModel UserDataModel { get => userDataModel; set => userDataModel = value; }
    /// <summary>
    /// Before GetMe succeeds, this reads from the empty placeholder model and returns null.
    /// </summary>
    public PlayerDataModel PlayerDataModel { get => userDataModel.PlayerDataModel; set => userDataModel.PlayerDataModel = value; }
    public UserReposetory UserReposetory
    {
        get
        {
            if (userReposetory == null)
            {
                // The repository is created on first access and then reused.
                userReposetory = ScriptableObject.CreateInstance<UserReposetory>();
            }

            return userReposetory;
        }
    }

    public bool Ready => getMeReady;

    public LevelingDataModel GetCurrentLevel()
    {
        return PlayerDataModel.levelingDataModel;
    }

    public void GetMeSucces(UserDataModel userDataModel)
    {
        this.UserDataModel = userDataModel;
        getMeReady = true;
    }

    public void GetMeFinishMatchSucces(UserDataModel userDataModel)
    {
        PlayerDataModel.levelingDataModel = userDataModel.PlayerDataModel.levelingDataModel;
        PlayerDataModel.ExpGained = userDataModel.PlayerDataModel.ExpGained;
    }

    public void GetMeFailure(string message)
    {
        Debug.Log("failed to get me: " + message);
    }
}
