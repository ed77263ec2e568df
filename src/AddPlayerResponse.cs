/// <summary>
/// The match a player was added to, as the server sends it back.
/// </summary>
[System.Serializable]
public class AddPlayerResponse
{
    public int matchId;
    public int arenaId;
    public int state;
    public int maxPlayerCount;
    public IDandName[] players;
}
