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
    public override int Vision => part.Vision;
    public override int Health => health;
    public override int MaxHealth => part.Health + part.Armor;
    public override int Id => harvesterId;
    public override bool IsPlayable => false;
    public override string Name => part.Name;
    public override UnitType UnitType => UnitType.Harvester;
    public override float BuildTime => part.BuildTime;
    public override int RespawnTime => part.RespawnTime;
    public override int AttackSpeed => part.AttackSpeed;
    public override int DamagePerSecond => part.DamagePerSecond;
    public override int Tier => part.Tier;
    public override int PlayerXp => part.PlayerXp;
    public override int EnemyXp => part.EnemyXp;
    public override int Attack => part.Attack;
    public override int Armor => part.Armor;
    public override int Speed => part.Speed;
    public override int Range => part.Range;
    public override int ScrapDrop => part.ScrapDrop;
    public override int FuelDrop => part.FuelDrop;
    public override int UraniumDrop => part.UraniumDrop;
    public override int XpPerUnit => part.EnemyXp;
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
        part = DependenciesContainer.Instance.UnitPartsInterpeter.GetById(harvesterPartId);
        health = MaxHealth;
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
