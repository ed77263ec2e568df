/*
 * Holds a user's id, name, email and player data, and converts server GetUsersResponse records
 * into models. FromGetUsersResponse maps an array element by element through FromGetUserResponse.
 * FromGetUserResponse also builds the player model from the response's player field.
 */
using UnityEngine;

public class UserDataModel
{
    private int userId;
    private string userName;
    private string email;
    private PlayerDataModel playerDataModel;
    private UserCredentials userCredentials;

    /// <summary>
    /// All fields stay null or zero; User uses this as a placeholder until its GetMe request
    /// returns.
    /// </summary>
    public UserDataModel() { }

    public UserDataModel(int userId, string userName, string email, PlayerDataModel playerDataModel)
    {
        this.userId = userId;
        this.userName = userName;
        this.email = email;
        this.playerDataModel = playerDataModel;
    }

    public int UserId => userId;
    public string UserName => userName;
    public string Email => email;
    public PlayerDataModel PlayerDataModel { get => playerDataModel; set => playerDataModel = value; }

    private const string userIdKey = "UserId";

    public static UserDataModel[] FromGetUsersResponse(GetUsersResponse[] response)
    {
        UserDataModel[] result = new UserDataModel[response.Length];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = FromGetUserResponse(response[i]);
        }

        return result;
    }

    public static UserDataModel FromGetUserResponse(GetUsersResponse response)
    {
        return new UserDataModel(response.userId, response.userName, response.email, PlayerDataModel.FromResponse(response.player));
    }
}
