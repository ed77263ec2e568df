using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's harvester: it gathers resources by itself (its states) and brings them to the constructor. Its stats
/// come from its unit part; the player can focus it but not order it.
/// </summary>
public class Harvester : HarvesterStateMachine
{
    [SerializeField] private HarvesterAudioController audioController;
    [SerializeField] private float moveSpeed = 1f;

    [SyncVar] private int harvesterId;
    [SyncVar] private int harvesterPartId;

    private UnitPartDataModel part;

    /// <summary>
    /// The unit part its stats come from, looked up on first use.
    /// </summary>
    private UnitPartDataModel Part => part ?? (part = DependenciesContainer.Instance.UnitPartsInterpeter.GetById(harvesterPartId));
    private int health;
    private readonly ResourceCollection resources = new ResourceCollection();

    public override event Action<int> OnHealthChanged;
    public override event Action<int> OnChangeFocus;
    public override event Action<int> OnBeforeUnitDies;

    protected override Harvester HarvesterInstance => this;

    /// <summary>
    /// Fields per second.
    /// </summary>
    public float MoveSpeed => moveSpeed;
    public ResourceCollection Resources => resources;

    #region Squad properties
    public override int Vision => Part.Vision;
    public override int Health => health;
    public override int MaxHealth => Part.Health + Part.Armor;
    public override int Id => harvesterId;
    public override bool IsPlayable => false;
    public override string Name => Part.Name;
    public override UnitType UnitType => UnitType.Harvester;
    public override float BuildTime => Part.BuildTime;
    public override int RespawnTime => Part.RespawnTime;
    public override int AttackSpeed => Part.AttackSpeed;
    public override int DamagePerSecond => Part.DamagePerSecond;
    public override int Tier => Part.Tier;
    public override int PlayerXp => Part.PlayerXp;
    public override int EnemyXp => Part.EnemyXp;
    public override int Attack => Part.Attack;
    public override int Armor => Part.Armor;
    public override int Speed => Part.Speed;
    public override int Range => Part.Range;
    public override int ScrapDrop => Part.ScrapDrop;
    public override int FuelDrop => Part.FuelDrop;
    public override int UraniumDrop => Part.UraniumDrop;
    public override int XpPerUnit => Part.EnemyXp;
    #endregion

    /// <summary>
    /// Server: the harvester next to the constructor; the caller spawns it.
    /// </summary>
    public static Harvester CreateHarvesterServer(Harvester prefab, ArmyStructure armyStructure, Constructor constructor, int squatIndex, int harvesterId, int harvesterPartId)
    {
        Harvester harvester = Instantiate(prefab);
        Field next = FieldGroup.Instance.GetField(constructor.transform.position).GetNeighbor(FieldDirection.E);
        harvester.transform.position = next.Position;
        harvester.harvesterId = harvesterId;
        harvester.harvesterPartId = harvesterPartId;
        harvester.InitSquadServer(armyStructure, squatIndex, harvesterId);
        return harvester;
    }

    public int GetResources(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Scrap: return resources.Scrap;
            case ResourceType.Fuel: return resources.Fuel;
            default: return resources.Uranium;
        }
    }

    public override void OnBeforeStartClient()
    {
        base.OnBeforeStartClient();
        health = MaxHealth;
    }

    /// <summary>
    /// The local player's harvester shows the fields within its vision.
    /// </summary>
    public override void OnAfterStartClient()
    {
        base.OnAfterStartClient();
        if (IsLocalSquat())
        {
            RefreshFieldOfView();
        }
    }

    public override void SubscribeToArmyStructure()
    {
        armyStructure.HarvesterToInit = this;
    }

    public override void StartLocalPlayerSquat()
    {
    }

    public override bool CanAttack(Field field) => false;

    public override void AttackSquat(Squat target)
    {
    }

    public override void LoseFocus()
    {
    }

    public override bool CanMove(FieldPath path) => false;

    public override void Move(FieldPath path)
    {
    }

    /// <summary>
    /// Each hit takes its whole attack off the health; at none left the harvester dies.
    /// </summary>
    public override void Hit(HitParams hitParams, Squat enemy)
    {
        audioController.BulletHit();
        health = Mathf.Max(0, health - hitParams.TotalAttack);
        OnHealthChanged?.Invoke(health);
        if (health == 0)
        {
            audioController.HarvesterDie();
            Die();
        }
    }
}
