using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The one container of the game's services and global assets. The first scene creates it; Init
/// makes it the instance, creates the services on its object and keeps it across scene changes.
/// </summary>
public class DependenciesContainer : MonoBehaviour
{
    public static DependenciesContainer Instance { get; private set; }

    [SerializeField] private ServerAPI serverAPI;
    [SerializeField] private ApplicationSettings settings;
    [SerializeField] private SceneAsyncChangerScriptebleObject sceneAsyncChangerScriptebleObject;
    [SerializeField] private SceneAsyncChanger sceneAsyncChanger;
    [SerializeField] private ScreenShake screenShake;
    [SerializeField] private FactionsData factionsData;
    [SerializeField] private UnitPartScriptebleObject unitPartScriptebleObject;

    private User user;
    private ArenaDataModel selectedArena;
    private bool arenaIsSet;
    private UserDataService userDataService;
    private PlayerDataService playerDataService;
    private ArmyDataService armyDataService;
    private ArenaDataService arenaDataService;
    private MatchDataService matchDataService;
    private PurchaseDataService purchaseDataService;
    private UnitPartService unitPartService;
    private LevelsDataService levelsDataService;
    private UnitPartsInterpeter unitPartsInterpeter;
    private LODController lodController;

    /// <summary>
    /// Raised once the services are created and the user's profile is loaded, after the objects of
    /// the loaded scene have started; each subscriber hears it once.
    /// </summary>
    public event Action OnAfterInit;

    /// <summary>
    /// True once Init made this the container of the game.
    /// </summary>
    public bool IsInUse { get; private set; }

    /// <summary>
    /// Set when a scene is play-tested on its own with a mock user.
    /// </summary>
    public bool MockMode { get; set; }

    #region Properties
    public ServerAPI ServerAPI => serverAPI;
    public ApplicationSettings Settings => settings;
    public SceneAsyncChangerScriptebleObject SceneAsyncChangerScriptebleObject => sceneAsyncChangerScriptebleObject;
    public SceneAsyncChanger SceneAsyncChanger => sceneAsyncChanger;
    public ScreenShake ScreenShake => screenShake;
    public FactionsData FactionsData => factionsData;
    public UnitPartScriptebleObject UnitPartScriptebleObject => unitPartScriptebleObject;
    /// <summary>
    /// Created on first use, which is after log-in: creating it requests the profile.
    /// </summary>
    public User User => user ?? (user = new User());
    public UserDataModel UserDataModel => User.UserDataModel;
    public PlayerDataModel PlayerDataModel => User.PlayerDataModel;
    public UserDataService UserDataService => userDataService;
    public PlayerDataService PlayerDataService => playerDataService;
    public ArmyDataService ArmyDataService => armyDataService;
    public ArenaDataService ArenaDataService => arenaDataService;
    public MatchDataService MatchDataService => matchDataService;
    public PurchaseDataService PurchaseDataService => purchaseDataService;
    public UnitPartService UnitPartService => unitPartService;
    public LevelsDataService LevelsDataService => levelsDataService;
    /// <summary>
    /// Created on first use, which is after log-in: creating it requests the unit parts.
    /// </summary>
    public UnitPartsInterpeter UnitPartsInterpeter => unitPartsInterpeter ?? (unitPartsInterpeter = new UnitPartsInterpeter());
    public LODController LODController => lodController;
    /// <summary>
    /// The arena fetched last; the lobby and the battle play on it.
    /// </summary>
    public ArenaDataModel SelectedArena => selectedArena;
    public bool ArenaIsSet => arenaIsSet;
    #endregion

    /// <summary>
    /// Makes this the container of the game and keeps it across scenes.
    /// </summary>
    public void Init()
    {
        Instance = this;
        IsInUse = true;
        DontDestroyOnLoad(gameObject);
        userDataService = gameObject.AddComponent<UserDataService>();
        playerDataService = gameObject.AddComponent<PlayerDataService>();
        armyDataService = gameObject.AddComponent<ArmyDataService>();
        arenaDataService = gameObject.AddComponent<ArenaDataService>();
        matchDataService = gameObject.AddComponent<MatchDataService>();
        purchaseDataService = gameObject.AddComponent<PurchaseDataService>();
        unitPartService = gameObject.AddComponent<UnitPartService>();
        levelsDataService = gameObject.AddComponent<LevelsDataService>();
        lodController = gameObject.AddComponent<LODController>();
        factionsData.Init();
        SceneManager.sceneLoaded += OnSceneLoaded;
        StartCoroutine(RaiseAfterInit());
    }

    /// <summary>
    /// Fetches the arena from the server and keeps it as the selected arena.
    /// </summary>
    public void GetArena(int arenaId)
    {
        GetArena(arenaId, arena => { }, message => Debug.LogError("Failed fetching arena " + arenaId + ": " + message));
    }

    public void GetArena(int arenaId, Action<ArenaDataModel> successHandler, Action<string> failureHandler)
    {
        arenaDataService.GetArena(arenaId, arena =>
        {
            selectedArena = arena;
            arenaIsSet = true;
            successHandler(arena);
        }, failureHandler);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(RaiseAfterInit());
    }

    private IEnumerator RaiseAfterInit()
    {
        yield return null;
        yield return new WaitUntil(() => user != null && user.Ready);
        if (UserStats.Instance == null)
        {
            PlayerDataModel player = user.PlayerDataModel;
            gameObject.AddComponent<UserStats>().Init(user.UserDataModel.UserName, null, (Factions)player.faction, default(Guilds),
                player.Heroeskilled, player.MatchesPlayed, player.ArmiesKilled);
        }
        Action subscribers = OnAfterInit;
        OnAfterInit = null;
        subscribers?.Invoke();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
