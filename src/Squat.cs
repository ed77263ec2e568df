/*
 * Abstract base for a networked squad that stands on a field, drops loot and can die. The server
 * sets the squad's slot index and owning army structure through InitSquadServer. Clients resolve
 * that structure in OnStartClient, run the OnBeforeStartClient hook and subscribe, and
 * InitSquadClient later finishes setup and sets isInited. Die spawns loot, raises
 * OnBeforeSquatDies and reports the kill to the structure's network controller before the
 * DestroySquad hook. The two synced values travel in OnSerialize and OnDeserialize under dirty
 * bits 1 and 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Stores;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(SquatFieldController), typeof(SquatNetworkVisibility))]
public abstract class Squat : NetworkBehaviour, IHealth
{
	public abstract event Action<int> OnHealthChanged;
    public event Action<int> OnBeforeSquatDies;

    public abstract event Action<int> OnChangeFocus;

    public abstract event Action<int> OnBeforeUnitDies;

    public event Action OnStartUnderAttack;

    public event Action OnStopUnderAttack;

    /// <summary>
    /// Subscriptions go straight to squatFieldController, which is set in Awake, so adding a
    /// handler before Awake throws a NullReferenceException.
    /// </summary>
    public event Action<Field> FieldChanged
    {
        add
        {
            squatFieldController.FieldChanged += value;
        }
        remove
        {
            squatFieldController.FieldChanged -= value;
        }
    }

    /// <summary>
    /// Slot of this squad in its army structure, synced on bit 1; Die passes it to
    /// OnBeforeSquatDies and KillSquat.
    /// </summary>
    [SyncVar] protected int squatIndex;
    /// <summary>
    /// netId of the owning ArmyStructure, synced on bit 2 so clients can look the object up in
    /// OnStartClient.
    /// </summary>
    [SyncVar] private NetworkInstanceId armyStructureId;

    private int killedIndex;

	/// <summary>
	/// Die clears it and returns early on any later call. OnKillSquatClient also skips DestroySquad
	/// once it is false, since Die has already called it.
	/// </summary>
	protected bool isAlive = true;

    private Field LootSpawnField;

    /// <summary>
    /// Field the squad was last seen on, set in InitSquadClient and replaced by DelayedUpdate when
    /// the squad changes field.
    /// </summary>
    private Field PreviousField;
    float DelayedUpdateInterval;

    List<MeshRenderer> renderers;

	protected NetworkIdentity networkIdentity;
	protected ArmyStructure armyStructure;
    protected FieldGroup fieldGroup;
    protected List<Canvas> canvases;
    protected List<Projector> projectors;

    protected bool isInArena = false;

    #region Squad properties
    public abstract int Vision { get; }

    public abstract int Health { get; }

    public abstract int MaxHealth { get; }

    public abstract int Id { get; }
    public abstract bool IsPlayable { get; }
    public abstract string Name { get; }
    public abstract UnitType UnitType { get; }
    public abstract float BuildTime { get; }
    public abstract int RespawnTime { get; }
    public abstract int AttackSpeed { get; }
    public abstract int DamagePerSecond { get; }
    public abstract int Tier { get; }
    public abstract int PlayerXp { get; }
    public abstract int EnemyXp { get; }
    public abstract int Attack { get; }
    public abstract int Armor { get; }
    public abstract int Speed { get; }
    public abstract int Range { get; }
    public abstract int ScrapDrop { get; }
    public abstract int FuelDrop { get; }
    public abstract int UraniumDrop { get; }

    #endregion

    protected ArmyStructureNetworkController armyStructureNetworkController;
    protected SquatFieldController squatFieldController;
    protected FieldMapCamera mainCamera;
    private SquatNetworkVisibility squatNetworkVisibility;
    protected bool isInited = false;

    private LootSpawner LootSpawner
    {
        get;
        set;
    }

    private LootStats LootStats
    {
        get;
        set;
    }

    private List<Field> DeathFields
    {
        get;
        set;
    }

    #region UIProperties
    public abstract int XpPerUnit { get; }
    #endregion

    /// <summary>
    /// DeathFields is created here so AddUnitDeathOnField can add to it. fieldGroup comes from the
    /// DependenciesContainerMainGame singleton, which must exist before the squad wakes.
    /// </summary>
    protected void Awake()
    {
        DeathFields = new List<Field>();

        LootStats = GetComponent<LootStats>();
        LootSpawner = GetComponent<LootSpawner>();

        squatFieldController = GetComponent<SquatFieldController>();
        fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;

		networkIdentity = GetComponent<NetworkIdentity>();
        squatNetworkVisibility = GetComponent<SquatNetworkVisibility>();
    }

	/// <summary>
	/// armyStructure must be resolved from the synced id before OnBeforeStartClient reads its
	/// network controller and before SubscribeToArmyStructure runs. The structure object must
	/// already be spawned on this client, or FindLocalObject finds nothing.
	/// </summary>
	public override void OnStartClient()
	{
        armyStructure = ClientScene.FindLocalObject(armyStructureId).
            GetComponent<ArmyStructure>();

        OnBeforeStartClient();

        SubscribeToArmyStructure();
    }

    /// <summary>
    /// An override that skips this base call leaves mainCamera and armyStructureNetworkController
    /// unset, and SetFocus and Die use them.
    /// </summary>
    public virtual void OnBeforeStartClient()
    {
        mainCamera = DependenciesContainerMainGame.Instance.FieldMapCamera;
        armyStructureNetworkController = armyStructure.ArmyStructureNetworkController;
    }

    public virtual void OnAfterStartClient()
    {
    }

    /// <summary>
    /// Assigning through the Network properties marks bits 2 and 1 so the structure id and slot
    /// reach clients. Without an active server it logs a warning and sets nothing.
    /// </summary>
    [Server]
	protected void InitSquadServer(ArmyStructure armyStructure, int squatIndex, int dataServerId = -1)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning ("[Server] function 'System.Void Squat::InitSquadServer(ArmyStructure,System.Int32,System.Int32)' called on client");
			return;
		}

        this.armyStructure = armyStructure;

        armyStructureNetworkController = armyStructure.ArmyStructureNetworkController;

        NetworkarmyStructureId = this.armyStructure.GetComponent<NetworkIdentity>().netId;

        NetworksquatIndex = squatIndex;
	}

    public abstract void StartLocalPlayerSquat();

    abstract public void SubscribeToArmyStructure();

    /// <summary>
    /// The field controller's Init runs before the starting field is read, and the
    /// OnAfterStartClient hook runs before isInited turns true.
    /// </summary>
    public void InitSquadClient()
    {
        squatFieldController.Init();

        PreviousField = fieldGroup.GetField(transform.position);

        OnAfterStartClient();

        isInited = true;
    }

    public bool IsLocalSquat()
    {
        return armyStructure.isLocalPlayer;
    }

    public bool IsInSameStructure (Squat squat)
    {
        return IsInSameStructure(squat.armyStructure);
    }

    public bool IsInSameStructure(ArmyStructure otherArmyStructure)
    {
        return armyStructure == otherArmyStructure;
    }

    /// <summary>
    /// RemoveFieldOfView and RefreshFieldOfView make mirror calls on fieldGroup with the same
    /// current field and Vision radius.
    /// </summary>
    public void RemoveFieldOfView()
    {
        fieldGroup.DecreaseVisibility(CurrentField, Vision, true);
	}

    public void RefreshFieldOfView()
    {
        fieldGroup.IncreaseVisibility(CurrentField, Vision, true);
    }

	/// <summary>
	/// Canvases and projectors, including inactive children, are collected on the first call and
	/// cached, so children added later are not toggled; null entries are skipped. Canvases switch
	/// through their GameObject, while renderers and projectors switch through enabled.
	/// </summary>
	public virtual void SetVisibility(bool isVisible)
	{
        if (canvases == null)
        {
            canvases = new List<Canvas>();
            GetComponentsInChildren(true, canvases);
        }

        if (projectors == null)
        {
            projectors = new List<Projector>();
            GetComponentsInChildren(true, projectors);
        }


        foreach (Projector projector in projectors)
        {
            if (projector != null)
            {
                projector.enabled = isVisible;
            }
        }

		foreach (MeshRenderer meshRenderer in Renderers)
        {
            if (meshRenderer != null)
            {
                meshRenderer.enabled = isVisible;
            }
        }
        
        foreach (Canvas canvas in canvases)
        {
            if (canvas != null)
            {
                canvas.gameObject.SetActive(isVisible);
            }
        }
    }

    #region Properties

    /// <summary>
    /// Filled on first read with every MeshRenderer in the children, inactive ones included.
    /// </summary>
    protected List<MeshRenderer> Renderers
    {
        get
        {
            if (renderers == null)
            {
                renderers = new List<MeshRenderer>();
                GetComponentsInChildren(true, renderers);
            }

            return renderers;
        }
    }

	public ArmyStructure ArmyStructure
	{
		get
		{
			return armyStructure;
		}
	}

	public NetworkInstanceId NetId
	{
		get
		{
			return networkIdentity.netId;
		}
	}

	public int SlotIndex
	{
		get
		{
			return squatIndex;
		}
	}

	public Field CurrentField
    {
        get { return squatFieldController.Location; }
        set { squatFieldController.Location = value; }
    }

	public SquatNetworkVisibility NetworkVisibility
	{
		get { return squatNetworkVisibility; }
	}

    public int PlayerId
    {
        get
        {
            return armyStructure.MyPlayerId;
        }
    }

    public abstract bool CanAttack(Field field);
    public abstract void AttackSquat(Squat target);

    /// <summary>
    /// The default returns a new one-element list holding the squad's own position on every read.
    /// </summary>
    public virtual System.Collections.Generic.List<UnityEngine.Vector3> UnitPositions
    {
        get
        {
            List<UnityEngine.Vector3> positions = new List<UnityEngine.Vector3>();

            positions.Add(this.transform.position);

            return positions;
        }
    }
    #endregion

    public virtual void SetFocus(Action reachedHandler = null)
    {
        mainCamera.MoveTo(transform.position, reachedHandler);
    }

    public abstract void LoseFocus();

    #region Move

    public abstract bool CanMove(FieldPath path);

    public abstract void Move(FieldPath path);
    #endregion

    public virtual void DestroySquad()
	{
	}

    public virtual void ClearPath()
    {
    }

    #region Health and Damage

    /// <summary>
    /// Waits DelayedUpdateInterval once. If the squad now stands on a different field than
    /// PreviousField, it spawns pending loot on the field it left and records the new field.
    /// </summary>
    public virtual IEnumerator DelayedUpdate()
    {
        yield return new WaitForSeconds(DelayedUpdateInterval);
        Field field = fieldGroup.GetField(transform.position);
        if (field != PreviousField)
        {
            LootSpawn(PreviousField);
            PreviousField = field;
        }
    }

	/// <summary>
	/// Order: mark dead, free the current field, spawn loot on the field under the squad, raise
	/// OnBeforeSquatDies with the slot index, report the kill to the network controller, then call
	/// the DestroySquad hook.
	/// </summary>
	public virtual void Die()
	{
        if (!isAlive)
        {
            return;
        }

        isAlive = false;
		CurrentField.RemoveSquat();
        isInArena = false;

        LootSpawnField = fieldGroup.GetField(transform.position);

        LootSpawn(LootSpawnField);

        if (OnBeforeSquatDies != null)
        {
            OnBeforeSquatDies(squatIndex);
        }

        armyStructureNetworkController.KillSquat(squatIndex, true);

        DestroySquad();
    }

    /// <summary>
    /// Only a loot field whose loot hasn't spawned qualifies, and setting LootSpawned makes later
    /// calls for that field do nothing. Small piles are removed before the main pile spawns and the
    /// highlight is swapped.
    /// </summary>
    public void LootSpawn(Field field)
    {
        if (field.FieldWithLoot && !field.LootSpawned)
        {
            field.RemoveSmallPiles();
            LootSpawner.SpawnMainPileSetLootAble(field);
            field.LootSpawned = true;
            field.DisableHighlight();
            EnableHighlightLoot(field, field.YourLoot);
        }
    }

    public abstract void Hit(HitParams hitParams, Squat enemy);

    public virtual void OnKillSquatClient()
    {
        if(!isAlive)
        {
            return;
        }

        DestroySquad();
    }

    public virtual void OnKillSquatServer()
    {
    }

    /// <summary>
    /// opDeath false picks YourDeathColor and true picks OtherPlayerDeathColor; both use the same
    /// line sprite.
    /// </summary>
    public void EnableHighlightLoot(Field field, bool opDeath)
    {
        Color color;

        if (!opDeath)
        {
            color = DependenciesContainerMainGame.Instance.FieldActionsGUI.YourDeathColor;
        }
        else
        {
            color = DependenciesContainerMainGame.Instance.FieldActionsGUI.OtherPlayerDeathColor;
        }
        field.EnableLootHighLight(color, DependenciesContainerMainGame.Instance.FieldActionsGUI.LineFieldSprite);
    }

    /// <summary>
    /// Each unit death drops a small pile at the exact position and remembers its field, possibly
    /// more than once for the same field. CheckAllUncompleteLootFields later spawns the main pile
    /// there.
    /// </summary>
    public void AddUnitDeathOnField()
    {
        LootStats.SetSquadLootData(FuelDrop, UraniumDrop, ScrapDrop);
        LootSpawnField = fieldGroup.GetField(transform.position);
        DeathFields.Add(LootSpawnField);
        LootStats.SetUnitLootOnField(LootSpawnField);
        LootSpawner.SpawnSmallPile(LootSpawnField, transform.position);
    }

    /// <summary>
    /// LootSpawn skips fields already spawned, so a field listed twice gets its main pile once; the
    /// list is emptied afterwards.
    /// </summary>
    public void CheckAllUncompleteLootFields()
    {
        foreach (Field deathField in DeathFields)
        {
            LootSpawn(deathField);
        }
        DeathFields.Clear();
    }

    #endregion

    #region SyncVars

    /// <summary>
    /// Setter stores through SetSyncVar with bit 1, and NetworkarmyStructureId below uses bit 2,
    /// matching OnSerialize and OnDeserialize.
    /// </summary>
    public int NetworksquatIndex
    {
        get
        {
            return squatIndex;
        }
        [param: In]
        set
        {
            SetSyncVar(value, ref squatIndex, 1u);
        }
    }
    public NetworkInstanceId NetworkarmyStructureId
    {
        get
        {
            return armyStructureId;
        }
        [param: In]
        set
        {
            SetSyncVar(value, ref armyStructureId, 2u);
        }
    }

    void UNetVersion()
	{
	}

	/// <summary>
	/// forceAll writes both values and returns true. Otherwise the mask goes out once before the
	/// first changed value, so with only bit 2 set that is mask 2, then the netId. With nothing
	/// dirty, mask 0 is written alone and false is returned.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)squatIndex);
			writer.Write(armyStructureId);
			return true;
		}
		bool wroteDirtyBits = false;
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!wroteDirtyBits)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteDirtyBits = true;
			}
			writer.WritePackedUInt32((uint)squatIndex);
		}
		if ((base.syncVarDirtyBits & 2u) != 0u)
		{
			if (!wroteDirtyBits)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteDirtyBits = true;
			}
			writer.Write(armyStructureId);
		}
		if (!wroteDirtyBits)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return wroteDirtyBits;
	}

	/// <summary>
	/// Reads in the order OnSerialize writes: both values for the initial state, otherwise the mask
	/// and then only the flagged values.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			squatIndex = (int)reader.ReadPackedUInt32();
			armyStructureId = reader.ReadNetworkId();
			return;
		}
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			squatIndex = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 2) != 0)
		{
			armyStructureId = reader.ReadNetworkId();
		}
	}
    #endregion
}
