/// <summary>
/// The match as the server sends it back; state is one of MatchDataModel.MatchState.
/// </summary>
[System.Serializable]
public class StartMatchResponse
{
    public int id;
    public int arenaId;
    public int state;
    public int maxPlayers;
    public IDandName[] players;
}
