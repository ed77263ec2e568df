/*
 * Keeps the server settings in an asset: a real and a mock base URL, a bearer token, mock login
 * values, endpoint path fragments and some integer settings. A flag picks which base URL is used.
 * The choice is cached in serverURLnew when the asset is enabled and again whenever
 * UseMockServernew is set. Each endpoint property joins the cached base URL and its fragment at
 * the moment it is read, so switching servers changes every endpoint at once. Strings that callers
 * read earlier keep the old base. The integer settings and the array are returned as stored.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Network/Server API")]
public class ServerAPI : SingletonScriptableObject<ServerAPI>
{
    /// <summary>
    /// Decides between mockServerURLnew and realServerURLnew. It is read only in OnEnable and in
    /// the UseMockServernew setter, so an inspector edit alone does not change the cached base URL
    /// until the next enable.
    /// </summary>
    [SerializeField] private bool useMockServer;


    /// <summary>
    /// Readable and writable at runtime through BearerToken. The class does not attach it to any
    /// URL, so whatever sends the requests must add it.
    /// </summary>
    [SerializeField] private string bearerToken = string.Empty;
    [SerializeField] private string mockUserName = string.Empty;
    [SerializeField] private string mockUserPassword = string.Empty;
    [SerializeField] private string realServerURLnew = string.Empty;
    [SerializeField] private string mockServerURLnew = string.Empty;
    /// <summary>
    /// Not serialized, so it is null until OnEnable runs. Before then, an endpoint property returns
    /// just its fragment, because null plus "arena" gives "arena".
    /// </summary>
    private string serverURLnew;

    #region Server Calls
    /// <summary>
    /// The fragments are joined to the base URL with no separator added. A base of "api" and a
    /// fragment of "arena" give "apiarena", so the slash must be in one of the two strings.
    /// </summary>
    [SerializeField] private string getLevels;
    [SerializeField] private string getArena = string.Empty;
    [SerializeField] private string createArena = string.Empty;
    [SerializeField] private string getPlayerArmies = string.Empty;
    [SerializeField] private string createArmyFromBlueprint = string.Empty;
    [SerializeField] private string createArmy = string.Empty;
    [SerializeField] private string killArmy = string.Empty;
    [SerializeField] private string addUnits = string.Empty;
    [SerializeField] private string getPlayerBattles = string.Empty;
    [SerializeField] private string getArmyBattles = string.Empty;
    [SerializeField] private string getBattle = string.Empty;
    [SerializeField] private string createBattle = string.Empty;
    [SerializeField] private string finishBattle = string.Empty;
    [SerializeField] private string getPlayerMatches = string.Empty;
    [SerializeField] private string getMatch = string.Empty;
    [SerializeField] private string joinMatch = string.Empty;
    [SerializeField] private string openMatch = string.Empty;
    [SerializeField] private string startMatch = string.Empty;
    [SerializeField] private string finishMatch = string.Empty;
    [SerializeField] private string addPlayer = string.Empty;
    [SerializeField] private string removePlayer = string.Empty;
    [SerializeField] private string killMatch = string.Empty;
    [SerializeField] private string updatePlayer = string.Empty;
    [SerializeField] private string buyUnitPart = string.Empty;
    [SerializeField] private string buyResource = string.Empty;
    [SerializeField] private string getPlayerBlueprint = string.Empty;
    [SerializeField] private string getPlayerBlueprintByUnitType = string.Empty;
    [SerializeField] private string createPlayerBlueprint = string.Empty;
    [SerializeField] private string deletePlayerBlueprint = string.Empty;
    [SerializeField] private string getUserPurchases = string.Empty;
    [SerializeField] private string createPurchase = string.Empty;
    [SerializeField] private string getUnitParts = string.Empty;
    [SerializeField] private string getToken = string.Empty;
    [SerializeField] private string register = string.Empty;
    [SerializeField] private string getMe = string.Empty;
    [SerializeField] private string getUsers = string.Empty;
    /// <summary>
    /// The property returns this same array, not a copy, so a caller that changes an element
    /// changes the asset's data.
    /// </summary>
    [SerializeField] private int[] maxNrOfPlayersPerArena = new int[] { };
    [SerializeField] private int mockArena1P = 0;
    [SerializeField] private int mockArena2P = 0;
    [SerializeField] private int nrOfMaxPlayers = 0;
    #endregion

    private void OnEnable()
    {
        // Runs on every enable, so the cached URL always matches the flag as it stands at that
        // moment.
        serverURLnew = useMockServer ? mockServerURLnew : realServerURLnew;
    }

    public string BearerToken
    {
        get => bearerToken;
        set => bearerToken = value;
    }

    public string MockUserName
    {
        get => mockUserName;
        set => mockUserName = value;
    }
    public string MockUserPassword => mockUserPassword;
    public string ServerURLnew => serverURLnew;
    /// <summary>
    /// The getter reads the flag directly. The setter also recomputes serverURLnew, so endpoint
    /// properties read after the set use the new server without waiting for another enable.
    /// </summary>
    public bool UseMockServernew {
        get => useMockServer;
        set
        {
            useMockServer = value;
            serverURLnew = useMockServer ? mockServerURLnew : realServerURLnew;
        }
    }

    #region Server Calls
    /// <summary>
    /// The URL is built on each read, so it always follows the current serverURLnew.
    /// </summary>
    public string GetArena => serverURLnew + getArena;
    public string CreateArena => serverURLnew + createArena;
    public string GetPlayerArmies => serverURLnew + getPlayerArmies;
    public string CreateArmyFromBlueprint => serverURLnew + createArmyFromBlueprint;
    public string CreateArmy => serverURLnew + createArmy;
    public string KillArmy => serverURLnew + killArmy;
    public string AddUnits => serverURLnew + addUnits;
    public string GetPlayerBattles => serverURLnew + getPlayerBattles;
    public string GetArmyBattles => serverURLnew + getArmyBattles;
    public string GetBattle => serverURLnew + getBattle;
    public string CreateBattle => serverURLnew + createBattle;
    public string FinishBattle => serverURLnew + finishBattle;
    public string GetPlayerMatches => serverURLnew + getPlayerMatches;
    public string GetMatch => serverURLnew + getMatch;
    public string JoinMatch => serverURLnew + joinMatch;
    public string OpenMatch => serverURLnew + openMatch;
    public string StartMatch => serverURLnew + startMatch;
    public string FinishMatch => serverURLnew + finishMatch;
    public string KillMatch => serverURLnew + killMatch;
    public string AddPlayer => serverURLnew + addPlayer;
    public string RemovePlayer => serverURLnew + removePlayer;
    public string UpdatePlayer => serverURLnew + updatePlayer;
    public string GetPlayerBlueprint => serverURLnew + getPlayerBlueprint;
    public string CreatePlayerBlueprint => serverURLnew + createPlayerBlueprint;
    public string GetUserPurchases => serverURLnew + getUserPurchases;
    public string GetUnitParts => serverURLnew + getUnitParts;
    public string GetToken => serverURLnew + getToken;
    public string Register => serverURLnew + register;
    public string GetMe => serverURLnew + getMe;
    public string GetUsers => serverURLnew + getUsers;
    /// <summary>
    /// Unlike the endpoint properties, this one and the three integer properties below are not
    /// prefixed with the base URL.
    /// </summary>
    public int[] MaxNrOfPlayersPerArena => maxNrOfPlayersPerArena;
    public string BuyUnitPart => serverURLnew + buyUnitPart;
    public string BuyResource => serverURLnew + buyResource;
    public string CreatePurchase => serverURLnew + createPurchase;
    public string GetPlayerBlueprintByUnitType => serverURLnew + getPlayerBlueprintByUnitType;
    public string DeletePlayerBlueprint => serverURLnew + deletePlayerBlueprint;
    public int MockArena1P => mockArena1P;
    public int MockArena2P => mockArena2P;
    public int NrOfMaxPlayers => nrOfMaxPlayers;
    public string GetLevels => serverURLnew + getLevels;
    #endregion
}
