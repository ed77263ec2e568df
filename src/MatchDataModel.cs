/*
 * Client-side match with id, arena, state, player cap and players, all fixed at construction.
 * There is one factory per server response type. Each factory copies the same five values, so any
 * match call yields the same model shape whatever endpoint answered.
 */
using CSR.BackEnd;

public class MatchDataModel
{
    private int ID;
    private int arenaId;
    private int state;
    private int maxPlayers;
    /// <summary>
    /// Stored as given, and the Players property returns this same array, not a copy.
    /// </summary>
    private IDandName[] players;

    /// <summary>
    /// The values of State; a match the first player joins is New.
    /// </summary>
    public static class MatchState
    {
        /// <summary>
        /// Only state 0 is named here; other state numbers appear only as raw ints.
        /// </summary>
        public const int New = 0;
    }

    public MatchDataModel(int matchId, int arenaId, int state, int maxPlayerCount, IDandName[] players)
    {
        ID = matchId;
        this.arenaId = arenaId;
        this.state = state;
        maxPlayers = maxPlayerCount;
        this.players = players;
    }

    public int Id => ID;

    public int ArenaID => arenaId;

    public int State => state;

    public int MaxPlayers => maxPlayers;

    public IDandName[] Players => players;

    public static MatchDataModel FromGetPlayerMatchesResponse(GetPlayerMatchesResponse response)
	{
        return new MatchDataModel(response.id, response.arenaId, response.state, response.maxPlayers, response.players);
	}

    public static MatchDataModel FromGetMatchResponse(GetMatchResponse response)
    {
        return new MatchDataModel(response.id, response.arenaId, response.state, response.maxPlayers, response.players);
    }

    public static MatchDataModel FromJoinMatchResponse(JoinMatchResponse response)
    {
        return new MatchDataModel(response.id, response.arenaId, response.state, response.maxPlayers, response.players);
    }

    public static MatchDataModel FromOpenMatchResponse(OpenMatchResponse response)
    {
        return new MatchDataModel(response.id, response.arenaId, response.state, response.maxPlayers, response.players);
    }

    public static MatchDataModel FromStartMatchResponse(StartMatchResponse response)
    {
        return new MatchDataModel(response.id, response.arenaId, response.state, response.maxPlayers, response.players);
    }

    /// <summary>
    /// This response names its fields matchId and maxPlayerCount, unlike the others, which use id
    /// and maxPlayers.
    /// </summary>
    public static MatchDataModel FromAddPlayerResponce(AddPlayerResponse response)
	{
        return new MatchDataModel(response.matchId, response.arenaId, response.state, response.maxPlayerCount, response.players);
	}

    public static MatchDataModel FromRemovePlayerResponce(RemovePlayerResponse response)
	{
        return new MatchDataModel(response.id, response.arenaId, response.state, response.maxPlayers, response.players);
    }
}
