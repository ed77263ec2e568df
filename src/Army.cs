/*
 * Connects a networked army unit to the shared squad state machine, finds and highlights paths
 * across the field grid, and tints its renderers by faction. Awake caches the stats and field unit
 * and passes them to Init. On client start the synchronized data model initializes the unit
 * controller, and after start the faction color is applied. FindPath, ShowPath, ClearPath and
 * GetPath all work on the same currentPath, so a new search first clears the old highlight.
 * Health, focus and death events have no storage of their own and forward subscribers to
 * ArmyStats, ArmyInput and the unit controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using System.Linq;

/// <summary>
/// Unity adds or requires both components, so the GetComponent calls in Awake find them.
/// </summary>
[RequireComponent(typeof(FieldUnit), typeof(ArmyStats))]
public abstract class Army : ArmyStateMachine {
    [SerializeField] private float delayedUpdateInterval = 0.2f;

    // components
    private ArmyStats armyStats;
    private ArmyVisuals armyVisuals;
    private FieldUnit fieldUnit;

    // path finding
    private FieldPath currentPath;
    private int distance;

    // data
    private FactionsData factionsData;
    /// <summary>
    /// CreateArmy sets this on the server through NetworkarmyDataModel, and FromArmyDataModel and
    /// Id read it on each client.
    /// </summary>
    [SyncVar] private ArmyDataModel armyDataModel; // the synchronized data the unit is initialized from
    
    // Events
    public override event Action<int> OnHealthChanged {
        // Subscriptions go straight to ArmyStats, so they only work after Awake has assigned
        // armyStats.
        add { armyStats.HealthChanged += value; }
        remove { armyStats.HealthChanged -= value; }
    }

    public override event Action<int> OnChangeFocus {
        // ArmyInput is looked up on every add and remove, so removing a handler reaches the same
        // event as long as that component stays in place.
        add { GetComponent<ArmyInput>().OnChangeFocus += value; }
        remove { GetComponent<ArmyInput>().OnChangeFocus -= value; }
    }

    public override event Action<int> OnBeforeUnitDies {
        // The subclass supplies UnitController, and the death event is whatever that controller
        // raises.
        add { UnitController.OnUnitDies += value; }
        remove { UnitController.OnUnitDies -= value; }
    }

    // Properties
    public abstract UnitController UnitController { get; }

    public override bool IsPlayable { get { return true;  } }

    /// <summary>
    /// True only for a path that exists and is not empty; GetPath uses it to return null otherwise.
    /// </summary>
    private bool currentPathExists { get { return currentPath != null && !currentPath.IsEmpty; } }
    public override int Health { get { return armyStats.Health; } }
    public override int MaxHealth { get { return armyStats.MaxHealth; } }
    public override int Vision { get { return armyStats.Vision; } }
    public override int Id { get { return armyDataModel.id; } }

    public bool IsInArena { get { return isInArena; } }
    public FieldPath CurrentPath { get { return currentPath; }  set { currentPath = value; } }
    public FieldGroup FieldGroup { get { return fieldGroup; } set { fieldGroup = value; } }
    public override string Name { get { return UnitController.Name; } }
    public override UnitType UnitType { get { return UnitController.UnitType; } }
    public override float BuildTime { get { return UnitController.BuildTime; } }
    public override int RespawnTime { get { return UnitController.RespawnTime; } }
    public override int AttackSpeed { get { return UnitController.AttackSpeed; } }
    public override int DamagePerSecond { get { return UnitController.DamagePerSecond; } }
    public override int Tier { get { return 0; } }
    public override int PlayerXp { get { return UnitController.PlayerXp; } }
    public override int EnemyXp { get { return UnitController.EnemyXp; } }
    public override int Attack { get { return UnitController.Attack; } }
    public override int Armor { get { return UnitController.Armor; } }
    public override int Speed { get { return UnitController.Speed; } }
    public override int Range { get { return UnitController.Range; } }
    public override int UraniumDrop { get { return UnitController.UraniumDrop; } }
    public override int FuelDrop { get { return UnitController.FuelDrop; } }
    public override int ScrapDrop { get { return UnitController.ScrapDrop; } }

    /// <summary>
    /// This hides the base Awake and calls it first. Init reads UnitController here, so a subclass
    /// must be able to return it during Awake.
    /// </summary>
    protected new void Awake() {
        base.Awake();

        isInArena = false;
        armyStats = GetComponent<ArmyStats>();
        fieldUnit = GetComponent<FieldUnit>();
        Init(this, UnitController, armyStats);
    }

    public override void SubscribeToArmyStructure() {
        armyStructure.AddArmy(this, squatIndex);
    }

    public override void OnBeforeStartClient() {
        base.OnBeforeStartClient();
        // The controller is filled from the synchronized model before the faction data is fetched
        // that OnAfterStartClient later uses for coloring.
        FromArmyDataModel();
        factionsData = DependenciesContainer.Instance.FactionsData;
    }

    public override void OnAfterStartClient() {
        base.OnAfterStartClient();
        // Only the locally owned squad refreshes the field of view.
        if (IsLocalSquat()) {
            RefreshFieldOfView();
        }
        SetArmyColor();
        StartCoroutine(DelayedUpdate());
    }

    public void FromArmyDataModel() {
        UnitController.Init(armyDataModel, armyStructureNetworkController);
    }

    public static Army CreateArmy(ArmyDataModel dataModel, Transform initialTransform, Vector3 position, Army armyPrefab, ArmyStructure armyStructure, int index) {
        Army army = Instantiate(armyPrefab);

        // The synchronized model is set before InitSquadServer, and the army is placed at the
        // given position with no rotation.
        army.NetworkarmyDataModel = dataModel;
        army.transform.position = position;
        army.transform.rotation = Quaternion.identity;

        army.InitSquadServer(armyStructure, index);
    
        return army;
    }

    public void PlaceInArena() {
        isInArena = true;
    }


    public FieldUnit FieldUnit { get { return fieldUnit; } }
    public ArmyStats ArmyStats { get { return armyStats; } }
    
    public override void OnStartLocalPlayer() {
        Player.Instance.Army = this;
    }

    public void FindPath(Field fromField, Field toField) {
        // The old highlight is removed first so earlier fields don't stay lit. The delegate
        // ignores the end field and accepts any field that is a valid destination when passed
        // true.
        ClearPath();  FieldGroup.CheckDestination checkDestination = (checkField, endField) => checkField.IsValidDestination(true);
        currentPath = fieldGroup.SearchPath(fromField, toField, checkDestination);
        ShowPath();
    }

    private void ShowPath() {
        if (currentPath == null || currentPath.IsEmpty) {
            return;
        }

        // Reachability is worked out once for the whole path. If CanMove fails, every field gets
        // UnreachableColor. The destination call runs after the loop, so the last field ends with
        // the destination look; in a one-field path that field is both start and end.
        bool reachable = CanMove(currentPath);
        List<Field> fields = currentPath.GetFields(fieldGroup);
        EnableHighlightArmy(fields[0], reachable);

        foreach (var field in fields) {
            EnableHighlightPath(field, reachable);
        }

        EnableHighlightDestination(fields[fields.Count - 1], reachable);
    }

    [Server]
    public void ClearPathFromServer() {
        // When not running as server it only logs a warning.
        if (!NetworkServer.active) {
            Debug.LogWarning("[Server] function 'System.Void Army::ClearPathFromServer()' called on client");
            return;
        }
        CallRpcClearPath();
    }

    [ClientRpc]
    public void RpcClearPath() {
        // Only clients whose army structure is the local player remove highlights.
        if (armyStructure.isLocalPlayer) {
            ClearPath();
        }
    }

    /// <summary>
    /// Labels and highlights are removed but currentPath is kept, so GetPath still returns the same
    /// fields afterwards.
    /// </summary>
    public override void ClearPath() {
        if (currentPath == null || currentPath.IsEmpty) {
            return;
        }

        foreach (var field in currentPath.GetFields(fieldGroup)) {
            field.SetLabel(null);
            field.DisableHighlight();
        }
    }

    /// <summary>
    /// Returns null rather than an empty list when there is no path.
    /// </summary>
    public List<Field> GetPath() {
        if (!currentPathExists) {
            return null;
        }

        return currentPath.GetFields(fieldGroup);
    }

    private void DisableHighlight(Field field) {
        field.SetSprite(DependenciesContainerMainGame.Instance.FieldActionsGUI.FieldPathSprite);
        field.DisableHighlight();
    }

    private void EnableHighlightArmy(Field field, bool reachable = true) {
        // The army's own field uses ArmyFieldSprite, while the path and destination fields use
        // FieldPathSprite.
        Color color = reachable ? DependenciesContainerMainGame.Instance.FieldActionsGUI.StartSearchColor : DependenciesContainerMainGame.Instance.FieldActionsGUI.UnreachableColor;
        field.EnableHighlight(color, DependenciesContainerMainGame.Instance.FieldActionsGUI.ArmyFieldSprite);
    }

    private void EnableHighlightPath(Field field, bool reachable = true) {
        Color color = reachable ? DependenciesContainerMainGame.Instance.FieldActionsGUI.BetweenSearchColor : DependenciesContainerMainGame.Instance.FieldActionsGUI.UnreachableColor;
        field.EnableHighlight(color, DependenciesContainerMainGame.Instance.FieldActionsGUI.FieldPathSprite);
    }

    private void EnableHighlightDestination(Field field, bool reachable = true) {
        Color color = reachable ? DependenciesContainerMainGame.Instance.FieldActionsGUI.EndSearchColor : DependenciesContainerMainGame.Instance.FieldActionsGUI.UnreachableColor;
        field.EnableHighlight(color, DependenciesContainerMainGame.Instance.FieldActionsGUI.FieldPathSprite);
    }
    
    public override void Die() {
        // The highlight is removed before the base death handling runs.
        ClearPath();
        base.Die();
    }

    public void Boost(bool toggle) {
        // This goes through the command, which sets armyStats.Boosting to the toggle value.
        CallCmdBoost(toggle);
    }

    [Command]
    public void CmdBoost(bool toggle) {
        armyStats.Boosting = toggle;
    }

    // Local input
    public override void SetFocus(Action reachedHandler = null) {
        // Enabling ArmyInput starts its per-frame touch handling. The camera moves to the army and
        // calls reachedHandler when it arrives.
        GetComponent<ArmyInput>().enabled = true;
        FieldMapCamera.instance.MoveTo(transform.position, reachedHandler);
    }

    public override void LoseFocus() {
        // Disabling ArmyInput runs its OnDisable, which clears the path and closes the field
        // actions GUI.
        GetComponent<ArmyInput>().enabled = false;
    }

    public override void StartLocalPlayerSquat() {
        // nothing to do
    }

    /// <summary>
    /// The local player always gets the faction's primary color. A remote army whose faction equals
    /// the enemy faction gets the secondary color, and every other remote army gets the primary
    /// color.
    /// </summary>
    private void SetArmyColor() {
        if (armyStructure.isLocalPlayer) {
            SetArmyColor(factionsData.GetFactionData(armyStructure.MyFaction).PrimaryColor);
            return;
        }

        if (armyStructure.MyFaction == armyStructure.EnemyFaction) {
            SetArmyColor(factionsData.GetFactionData(armyStructure.MyFaction).SecondaryColor);
            return;
        }

        SetArmyColor(factionsData.GetFactionData(armyStructure.MyFaction).PrimaryColor);
    }

    private void SetArmyColor(Color color) {
        // Inactive children are included, and renderers whose object name contains "LOD0" are
        // skipped. The property block sets _Color for each renderer without editing the shared
        // material.
        foreach (Renderer r in GetComponentsInChildren(typeof(Renderer), true)) {
            if (r.gameObject.name.Contains("LOD0")) {
                continue;
            }
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            r.GetPropertyBlock(block);
            block.SetColor("_Color", color);
            r.SetPropertyBlock(block);
        }
    }

    /// <summary>
    /// The XP awarded per unit is the controller's EnemyXp value.
    /// </summary>
    public override int XpPerUnit { get { return UnitController.EnemyXp; } }

    #region UNet
    // The host runs the command and the RPC in this process, so they are called directly.
    public ArmyDataModel NetworkarmyDataModel { get { return armyDataModel; } set { armyDataModel = value; } }

    public void CallRpcClearPath() { RpcClearPath(); }

    public void CallCmdBoost(bool toggle) { CmdBoost(toggle); }
    #endregion
}
