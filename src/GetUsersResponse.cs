/// <summary>
/// A user as the server sends it, with its player.
/// </summary>
[System.Serializable]
public class GetUsersResponse
{
    public int userId;
    public string userName;
    public string email;
    public GetPlayerResponse player;
}
