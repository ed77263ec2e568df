/*
 * Manages one player's squads over UNet, for both the local player and the remote copy of each
 * player. The local player fetches its armies from the data service and resolves their unit parts.
 * It then loads the arena fields and asks the server to store the data models and spawn a
 * constructor and a harvester with client authority. Clients wait for the server-set
 * dataModelsLoaded flag and then receive the data models by RPC. Coroutines poll each frame until
 * constructorToInit, harvesterToInit, the data models and the fields all exist, then initialize
 * the squads, and on the local player also activate input. Armies are placed by command, and a
 * squad's death removes its field of view and may end the match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

// ArmyStructure is responsible for managing squads of a player.
[RequireComponent(
        typeof(FieldNetworkController),
        typeof(GameNetworkController),
        typeof(ArmyStructureNetworkController))]
[RequireComponent(
        typeof(PlayerNetworkController),
        typeof(PlayerInput2))]
public class ArmyStructure : NetworkBehaviour
{
    /// <summary>
    /// Raised with the squad and its slot index after a local squad is initialized: the constructor
    /// and harvester in StartConstructorAndHarvesterRoutine, and each placed army in
    /// WaitForArmyRoutine.
    /// </summary>
    public event Action<Squat, int> OnSquatCreated;
    
    /// <summary>
    /// CmdCreateArmy uses this prefab for slot index 0 and armyPrefab for every other slot.
    /// </summary>
    [SerializeField] private Hero heroPrefab;
    [SerializeField] private Army armyPrefab;  // Unity Editor fills it...
    [SerializeField] private Constructor constructorPrefab;  // Unity Editor fills it...
    [SerializeField] private Harvester harvesterPrefab;
 
    /// <summary>
    /// Instantiated on the server only once the owning client's connection is ready, then spawned
    /// with that client's authority.
    /// </summary>
    [SerializeField] private GameNetworkController gameNetworkControllerPrefab;
 
    private const int armySlotCount = 6;
 
    private bool needDataModels = true;
    
    /// <summary>
    /// Set on the server in CmdCreateConstructorAndHarvester once the data models have been stored
    /// there; WaitForDataModels polls it on clients.
    /// </summary>
    [SyncVar] private bool dataModelsLoaded;
 
    private int uranium, scrap;
    /// <summary>
    /// Compressed arena bytes from the selected arena, handed to FieldGroup both as CompressedData
    /// and as the stream that Load reads.
    /// </summary>
    private byte[] fieldData;
 
    public Army Hero => squats.Hero;
    public Army[] Armies => squats.Armies;
    public SquatCollection SquatCollection => squats;

    // The FieldActions handle interactions between the player and squats.
    private FieldActionsGUI fieldActionsGUI;
    
    // The player the ArmyStructure belongs to.
    private PlayerNetworkController player;
    
    // Squad collection.
    private SquatCollection squats;

    private ArmyStructureNetworkController armyStructureNetworkController;
    
    // Getters.
    public ArmyStructureNetworkController ArmyStructureNetworkController => armyStructureNetworkController;
    public Squat[] Squats => squats.Squats;
    public Constructor Constructor {
        get => squats.Constructor;
        set => squats.Constructor = value;
    }
    public Harvester Harvester {
        get => squats.Harvester;
        set => squats.Harvester = value;
    }
    
    public ArmyDataModel[] ArmyDataModels => squats.ArmyDataModels;
      
    public PlayerNetworkController Player => player;
    public Squat CurrentSquad {
        get => currentSquat;
        set => currentSquat = value;
    }
    public bool IsReady => isReady;
    
    // Returns true if selected squad is the one specified.
    public bool IsCurrentSquat(Squat squat) {
        // Matches by slot index rather than by reference, and only for a local squad, so
        // currentSquat must already be set when a local squad is passed in.
        return squat.IsLocalSquat() && currentSquat.SlotIndex == squat.SlotIndex;
    }
    
    // The currently slected squad. Needed as a hint as to when values in the footer should be updated.
    private Squat currentSquat;
    private Squat lastSelectedSquat;
    
    // Provides player input.
    private PlayerInput2 playerInput;

    // Indicates whether the ArmyStructure is ready, that is, if it can be used by squads to present playing field data.
    private bool isReady;
    
    // The factions of this player and of the enemy.
    [SyncVar] private Faction myFaction;
    [SyncVar] private Faction enemyFaction;
    
    // The player ids of this player and of the enemy.
    [SyncVar] private int myPlayerId;
    [SyncVar] private int enemyPlayerId;
    
    /// <summary>
    /// Accumulated on the server by AddXP and propagated to clients as a SyncVar.
    /// </summary>
    [SyncVar] private int xpGained;

    // Contextual data.
    public Faction MyFaction => myFaction;
    public Faction EnemyFaction => enemyFaction;
    public int XpGained => xpGained;
    public ArmyStructure EnemyArmyStructure {
        get => enemyArmyStructure;
        set => enemyArmyStructure = value;
    }
    
    public int MyPlayerId => myPlayerId;
    public int PlayerMatchId => playerMatchId;
    public int EnemyPlayerId => enemyPlayerId;

    /// <summary>
    /// Stays -1 until Init supplies the match id; it is passed to FinishGame when this player runs
    /// out of squads.
    /// </summary>
    [SyncVar] private int playerMatchId = -1;
    
    /// <summary>
    /// Set on both structures at once by SetEnmemyArmyStructure, so each of them points at the
    /// other.
    /// </summary>
    private ArmyStructure enemyArmyStructure;
    
    // General script logic. Initializes basic properties and other classes.
    private void Awake() {
        player = GetComponent<PlayerNetworkController>();
        armyStructureNetworkController = GetComponent<ArmyStructureNetworkController>();
        fieldNetworkController = GetComponent<FieldNetworkController>();
        // Created here so that the network start callbacks and RPCs, which run after Awake, can
        // always use squats.
        squats = new SquatCollection();
        // Becomes true only in GetArmyStructureSuccess, after the data models and fields have been
        // initialized.
        isReady = false;
    }

    private FieldNetworkController fieldNetworkController;

    /// <summary>
    /// Runs for every structure on a client, including the remote player's copy, so both sides find
    /// their enemy and wait for data models.
    /// </summary>
    public override void OnStartClient() {
        SetEnmemyArmyStructure();
        StartCoroutine(WaitForDataModels());
    }

    public override void OnStartServer() {
        SetEnmemyArmyStructure();
    }

    private IEnumerator WaitForDataModels() {
        while (!dataModelsLoaded) {
            yield return null;
        }
        // The server sends each structure's data models to the clients; a client may not send a command from a
        // structure it does not own.
        if (isServer) {
            CmdSyncDataModels();
        }
    }

    [Command]
    public void CmdSyncDataModels() {
        RpcSetDataModels(myPlayerId, ToUnetDataModels(squats.ArmyDataModels));
    }

    public override void OnStartLocalPlayer() {
        needDataModels = false;
        // Asynchronous request: the result arrives in GetArmyStructureSuccess or
        // GetArmyStructureFailure, while the coroutine started below keeps polling until
        // everything it needs exists.
        DependenciesContainer.Instance.ArmyDataService.GetPlayerArmies(GetArmyStructureSuccess, GetArmyStructureFailure);
        fieldActionsGUI = DependenciesContainerMainGame.Instance.FieldActionsGUI;
        StartCoroutine(StartConstructorAndHarvesterRoutine());
        DependenciesContainerMainGame.Instance.LocalArmyStructure = this;
        myFaction = DependenciesContainer.Instance.PlayerDataModel.faction;
        myPlayerId = DependenciesContainer.Instance.PlayerDataModel.playerId;
        // Faction and id are read locally from PlayerDataModel and sent to the server, which
        // stores them in SyncVars.
        CmdCreateGameNetworkController(myFaction, myPlayerId);
    }

    // Looks up the ArmyStructure of the other player, takes its faction, and makes this one the other's enemy, as the
    // other started before this one existed.
    public void SetEnmemyArmyStructure() {
        if (enemyArmyStructure != null) {
            print("Enemy already exists");
        }
        // Every structure other than this one is taken as the enemy; if several are found, the
        // last one in the returned array is kept.
        ArmyStructure[] armyStructures = FindObjectsOfType<ArmyStructure>();
        foreach (ArmyStructure armyStructure in armyStructures) {
            if (armyStructure != this) {
                print("other Structure found with count: " + armyStructures.Length);
                enemyArmyStructure = armyStructure;
                armyStructure.enemyArmyStructure = this;
                // Copies the other's faction at lookup time; CmdCreateGameNetworkController later
                // sets it again on the server when the other player reports its faction.
                enemyFaction = armyStructure.myFaction;
            }
        }
    }
    
    private void GetArmyStructureSuccess(ArmyDataModel[] dataModels) {
        UnitPartsInterpeter unitPartsInterpeter = DependenciesContainer.Instance.UnitPartsInterpeter;
        // Null slots are skipped. For each model, its unitPartIds are resolved in order, so ids
        // [4, 9] become the parts for 4 and 9 at indexes 0 and 1.
        for (int i = 0; i < dataModels.Length; i++) {
            if (dataModels[i] != null) {
                int unitPartsLength = dataModels[i].unitPartIds.Length;
                UnitPartDataModel[] unitParts = new UnitPartDataModel[unitPartsLength];
                for (int j = 0; j < unitParts.Length; j++) {
                    unitParts[j] = unitPartsInterpeter.GetById(dataModels[i].unitPartIds[j]);
                }
                dataModels[i].SetUnitParts(unitParts);
            }
        }
        FromArmyStructureDataModel(dataModels);
        isReady = true;
    }

    private GameNetworkController gameNetworkController;

    [Command]
    public void CmdCreateGameNetworkController(Faction myFaction, int playerId) {
        this.myFaction = myFaction;
        // Writes this player's faction into the enemy's enemyFaction, so both structures agree on
        // the server.
        if (enemyArmyStructure != null) enemyArmyStructure.enemyFaction = myFaction;
        myPlayerId = playerId;
        StartCoroutine(WaitForNetworkReady());
    }

    private IEnumerator WaitForNetworkReady() {
        // Polled each frame, because spawning with client authority requires the client connection
        // to be ready.
        while (!connectionToClient.isReady) {
            yield return null;
        }
        CreateGameNetworkController();
    }

    [ClientRpc]
    public void RpcCreateGameNetworkController(NetworkInstanceId controllerId) {
        // Resolves the server-spawned controller to this client's own instance through its network
        // id.
        GameObject go = ClientScene.FindLocalObject(controllerId);
        gameNetworkController = go.GetComponent<GameNetworkController>();
    }

    [Server]
    private void CreateGameNetworkController() {
        gameNetworkController = Instantiate(gameNetworkControllerPrefab);
        NetworkServer.SpawnWithClientAuthority(gameNetworkController.gameObject, gameObject);
        RpcCreateGameNetworkController(gameNetworkController.GetComponent<NetworkIdentity>().netId);
    }
    
    public void AddArmy(Army army, int index) {
        // Has no effect on any structure other than the local player's.
        if (isLocalPlayer) {
            squats.SetArmy(army);
        }
    }

    // Puts an army at the selected spot index.
    public void PlaceArmy(int index, Vector3 position, Action<Army> armyPlacedHandler) {
        // The data model is taken from the slot being placed. The handler runs only after
        // squats.Armies[index] becomes non-null on this client.
        CmdCreateArmy(squats.ArmyDataModels[index], index, position);
        StartCoroutine(WaitForArmyRoutine(index, armyPlacedHandler: (Army army) => {
            armyPlacedHandler.Invoke(army);
        }));
    }
    
    private ArmyDataModel[] ToUnetDataModels(ArmyDataModel[] dataModels) {
        // Drops null entries, so [A, null, B] becomes [A, B]. FromUnetDataModels restores the
        // positions from each model's slot field.
        List<ArmyDataModel> unetDataModels = new List<ArmyDataModel>();
        for (int i = 0; i < dataModels.Length; i++) {
            if (dataModels[i] != null) {
                unetDataModels.Add(dataModels[i]);
            }
        }
        return unetDataModels.ToArray();
    }

    private ArmyDataModel[] FromUnetDataModels(ArmyDataModel[] unetDataModels) {
        // Always 8 entries. Each model goes to its own slot value, so A with slot 2 and B with
        // slot 5 land at indexes 2 and 5, and the rest stay null. A later model with the same slot
        // replaces an earlier one, and a slot outside 0 to 7 throws.
        ArmyDataModel[] dataModels = new ArmyDataModel[8];
        for (int i = 0; i < unetDataModels.Length; i++) {
            ArmyDataModel unetDataModel = unetDataModels[i];
            // Puts each data model at its slot index
            dataModels[unetDataModel.slot] = unetDataModel;
        }

        return dataModels;
    }
    
    [ClientRpc]
    public void RpcSetDataModels(int playerId, ArmyDataModel[] unetDataModels) {
        // Applies only the first broadcast: the local player already filled its data models in
        // FromArmyStructureDataModel, so its own broadcast is ignored here.
        if (squats.ArmyDataModels == null) {
            myPlayerId = playerId;
            squats.InitDataModels(FromUnetDataModels(unetDataModels));
            StartCoroutine(WaitForNonPlayerDataRoutine());
        }
    }
    
    [Command]
    public void CmdCreateConstructorAndHarvester(int playerId, int constructorId, int harvesterId, int constructorIndex, int harvesterIndex, 
        ArmyDataModel[] unetDataModels) {
        // Storing the models before setting dataModelsLoaded means clients released by the flag
        // get a full set from CmdSyncDataModels.
        squats.InitDataModels(FromUnetDataModels(unetDataModels));
        dataModelsLoaded = true;
        myPlayerId = playerId;
        // The host's own structure, which is the local player on the server, takes start position
        // 0, and the remote client's structure takes position 1.
        int artificalStartIndex = isLocalPlayer ? 0 : 1;
        Constructor constructor = global::Constructor.CreateConstructorServer(constructorPrefab, this, CustomNetworkManager.Instance.GetStartPosition(artificalStartIndex), 
            squats.ConstructorIndex, constructorId, constructorIndex);
        // The harvester is created with the constructor just built, so the constructor must exist
        // first.
        Harvester harvester = global::Harvester.CreateHarvesterServer(harvesterPrefab, this, constructor, squats.HarvesterIndex, harvesterId, harvesterIndex);

        bool constructorSpawned = NetworkServer.SpawnWithClientAuthority(constructor.gameObject, gameObject);
        bool harvesterSpawned = NetworkServer.SpawnWithClientAuthority(harvester.gameObject, gameObject);
        // Both spawns must succeed; on failure the error is logged and nothing is undone.
        bool armiesSpawned = constructorSpawned && harvesterSpawned;

        if (!armiesSpawned) {
            Debug.LogError("Spawning army with client authority failed");
            return;
        }
    }
    
    /// <summary>
    /// Filled from outside this class. Both init coroutines wait until it and harvesterToInit are
    /// set.
    /// </summary>
    private Constructor constructorToInit;
    public Constructor ConstructorToInit {
        get => constructorToInit;
        set => constructorToInit = value;
    }
    
    private Harvester harvesterToInit;
    public Harvester HarvesterToInit {
        get => harvesterToInit;
        set => harvesterToInit = value;
    }

    [ClientRpc]
    public void RpcTest() {
        bool isLocal = isLocalPlayer;
    }
    
    /// <summary>
    /// Remote copy of a player: it waits for the same four conditions but only initializes the
    /// squads, with no death subscription, event or input.
    /// </summary>
    private IEnumerator WaitForNonPlayerDataRoutine() {
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        while (constructorToInit == null || harvesterToInit == null || squats.ArmyDataModels == null || FieldGroup.Instance.Fields == null) {
            yield return waitForEndOfFrame;
        }

        fieldNetworkController.Init(FieldGroup.Instance);
        squats.Constructor = constructorToInit;
        squats.Harvester = harvesterToInit;
        squats.Constructor.InitSquadClient();
        squats.Harvester.InitSquadClient();
    }

    private IEnumerator StartConstructorAndHarvesterRoutine() {
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        // All four must hold at once; the loop yields one end of frame per check.
        while (constructorToInit == null || harvesterToInit == null || squats.ArmyDataModels == null || FieldGroup.Instance.Fields == null) {
            yield return waitForEndOfFrame;
        }
        
        fieldNetworkController.Init(FieldGroup.Instance);
        squats.Constructor = constructorToInit;
        squats.Harvester = harvesterToInit;
        squats.Constructor.InitSquadClient();
        squats.Harvester.InitSquadClient();

        // Only the local player subscribes to deaths, so only it can trigger FinishGame.
        squats.Constructor.OnBeforeSquatDies += OnBeforeArmyDies;
        squats.Harvester.OnBeforeSquatDies += OnBeforeArmyDies;
        
        OnSquatCreated?.Invoke(squats.Constructor, squats.ConstructorIndex);
        OnSquatCreated?.Invoke(squats.Harvester, squats.HarvesterIndex);

        // Input is activated last, after both squads are initialized and announced.
        playerInput = GetComponent<PlayerInput2>();
        playerInput.Activate(this, squats.ArmyDataModels, squats.Constructor, squats.Harvester);
    }
    
    // Waits for the player's respective army in the specified slot to be reported as ready to use.
    private IEnumerator WaitForArmyRoutine(int index, Action<Army> armyPlacedHandler) {
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        // Checked once per end of frame until the army for this slot has been registered in
        // squats.Armies.
        while (squats.Armies[index] == null) {
            yield return waitForEndOfFrame;
        }

        squats.Armies[index].InitSquadClient();
        squats.Armies[index].OnBeforeSquatDies += OnBeforeArmyDies;
        // The caller's handler runs before OnSquatCreated subscribers are notified.
        armyPlacedHandler.Invoke(squats.Armies[index]);

        OnSquatCreated?.Invoke(squats.Armies[index], index);
    }

    [Command]
    public void CmdCreateArmy(ArmyDataModel dataModel, int index, Vector3 position) {
        var armyPrefab = index == 0 ? heroPrefab : this.armyPrefab;
        // dataModel.slot, not index, is passed as the army's slot, so the two should match.
        Army army = Army.CreateArmy(dataModel, transform, position, armyPrefab, this, dataModel.slot);
        squats.SetArmy(army);
        // Registered in the server's collection first, then spawned with authority for the client
        // that owns this gameObject.
        GenerateSquat(army, this.gameObject);
    }

    [ClientRpc]
    public void RpcSetArmy(int armyIndex) {
        // The local player initializes its army through WaitForArmyRoutine instead, so only remote
        // copies start this wait.
        if (!isLocalPlayer) {
            StartCoroutine(WaitForNonPlayerArmyRoutine(armyIndex));
        }
    }
    
    private IEnumerator WaitForNonPlayerArmyRoutine(int index) {
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        while (squats.Armies[index] == null) {
            yield return waitForEndOfFrame;
        }
        
        squats.Armies[index].InitSquadClient();
    }

    [Server]
    public bool GenerateSquat(Squat squat, GameObject authObj) {
        // Returns false and logs when the spawn fails; the squat is not removed from any
        // collection.
        bool squatGenerated = NetworkServer.SpawnWithClientAuthority(squat.gameObject, authObj);
        if (!squatGenerated) {
            Debug.LogError("Spawning army with client authority failed");
        }
        return squatGenerated;
    }

    // Removes the field of view of the army in the specified slot. Updates the rest of the field of views.
    private void RemoveSquatFieldOfView(int squatIndex) {
        // The local variable hides the field; squatIndex must point at a non-null entry of Squats.
        Squat[] squats = this.squats.Squats;
        squats[squatIndex].RemoveFieldOfView();
        for (int i = 0; i < squats.Length; i++) {
            if (i != squatIndex && squats[i] != null) {
                // Every other live squad recomputes its field of view once the dying one's view is
                // removed.
                squats[i].RefreshFieldOfView();
            }
        }
    }
    
    // Is executed before an army dies. Removes its field of view and finishes the game if the player has no playable squads left.
    private void OnBeforeArmyDies(int armyIndex) {
        RemoveSquatFieldOfView(armyIndex);
        if (!HasPlayableSquads(armyIndex)) {
            // Reached only when no playable squad remains in the arena and none can be afforded
            // for building.
            gameNetworkController.FinishGame(playerMatchId);
        }
    }
    
    // Returns true if the player has playable squads in arena or playable in barracks.
    private bool HasPlayableSquads(int armyIndex) {
        bool hasSquadsInArena = squats.GetPlayableSquadInArenaCount(armyIndex) > 0;
        bool canBuildSquad = CanBuildSquad();
        return hasSquadsInArena || canBuildSquad;
    }
    
    // Returns true if the army can build a squad that does not exist on the playing field and the player has enough scrap.
    private bool CanBuildSquad() {
        // One affordable squad is enough. The comparison is inclusive, so cost 50 with 50 scrap
        // returns true, and an empty list returns false.
        List<ArmyDataModel> squadsToBuild = squats.PlayableSquadsToBuild;
        PlayerDataModel playerDataModel = DependenciesContainer.Instance.PlayerDataModel;
        foreach (ArmyDataModel squadToBuild in squadsToBuild) {
            if (squadToBuild.ScrapCost <= playerDataModel.scrap) {
                return true;
            }   
        }
        return false;
    }
    
    public void SelectSquad(int index) {
        playerInput.SelectSquad(index);
    }
    
    private void GetArmyStructureFailure(string message) {
        Debug.LogError(message);
    }
    
    public void FromArmyStructureDataModel(ArmyDataModel[] dataModels) {
        // Compacting and then re-slotting means the incoming order does not matter, since only
        // each model's slot field decides its position.
        dataModels = ToUnetDataModels(dataModels);
        ArmyDataModel[] dataModelsSlots = FromUnetDataModels(dataModels);
        fieldData = DependenciesContainer.Instance.SelectedArena.data;
        FieldGroup.Instance.CompressedData = fieldData;
        squats.InitDataModels(dataModelsSlots);
        FieldGroup.Instance.Init();
        // Order matters: CompressedData and the data models are set, then FieldGroup is
        // initialized before it loads from the same bytes.
        FieldGroup.Instance.Load(new BinaryReader(new MemoryStream(fieldData)));
        StartCoroutine(WaitForFields(() => {
            fieldNetworkController.Init(FieldGroup.Instance);

            // The ids come from the constructor and harvester slots, and the first unit part id of
            // each fills the constructorIndex and harvesterIndex arguments; the compacted array is
            // sent.
            CmdCreateConstructorAndHarvester(
                myPlayerId,
                dataModelsSlots[squats.ConstructorIndex].id,
                dataModelsSlots[squats.HarvesterIndex].id,
                dataModelsSlots[squats.ConstructorIndex].unitPartIds[0],
                dataModelsSlots[squats.HarvesterIndex].unitPartIds[0],
                dataModels
            );
        }));
    }

    private IEnumerator WaitForFields(Action doneHandler) {
        // Checked once per frame, so doneHandler runs on the first frame after FieldsLoaded turns
        // true.
        while (!FieldGroup.Instance.FieldsLoaded) {
            yield return null;
        }
        doneHandler.Invoke();
    }

    [Server]
    public void AddXP(int xp) {
        // Server only; clients see the new total through the SyncVar.
        xpGained = xpGained + xp;
    }

    // Initializes an army.
    public void InitSquad(Squat squad) {
        // Created lazily with 8 slots. A squad replaces whatever was stored at its SlotIndex, and
        // a SlotIndex outside 0 to 7 throws.
        if (squadsToInit == null) {
            squadsToInit = new Squat[8];
        }
        
        squadsToInit[squad.SlotIndex] = squad;
    }
    private Squat[] squadsToInit;

    public void Init(int playerMatchId) {
        // When called on the server, the value reaches clients through the SyncVar.
        this.playerMatchId = playerMatchId;
    }
}
