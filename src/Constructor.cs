using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's constructor: it stands on the player's start position, with the stats of its unit part, and the
/// harvester brings it the resources. It does not move or attack.
/// </summary>
public class Constructor : Squat
{
    [SyncVar] private int constructorId;
    [SyncVar] private int constructorPartId;

    private UnitPartDataModel part;
    private int health;

    public override event Action<int> OnHealthChanged;
    public override event Action<int> OnChangeFocus;
    public override event Action<int> OnBeforeUnitDies;

    /// <summary>
    /// How many fields around it the constructor takes up: the radius of a spawn point.
    /// </summary>
    public int FieldRadius => FieldContent.SpawnPoint.GetFieldRadius();

    #region Squad properties
    public override int Vision => part.Vision;
    public override int Health => health;
    public override int MaxHealth => part.Health + part.Armor;
    public override int Id => constructorId;
    public override bool IsPlayable => false;
    public override string Name => part.Name;
    public override UnitType UnitType => UnitType.Constructor;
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
    /// Server: the constructor at the start position; the caller spawns it.
    /// </summary>
    public static Constructor CreateConstructorServer(Constructor prefab, ArmyStructure armyStructure, Transform startPosition, int squatIndex, int constructorId, int constructorPartId)
    {
        Constructor constructor = Instantiate(prefab);
        constructor.transform.position = startPosition.position;
        constructor.constructorId = constructorId;
        constructor.constructorPartId = constructorPartId;
        constructor.InitSquadServer(armyStructure, squatIndex, constructorId);
        return constructor;
    }

    public override void OnBeforeStartClient()
    {
        base.OnBeforeStartClient();
        part = DependenciesContainer.Instance.UnitPartsInterpeter.GetById(constructorPartId);
        health = MaxHealth;
    }

    public override void SubscribeToArmyStructure()
    {
        armyStructure.ConstructorToInit = this;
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
    /// Each hit takes its whole attack off the health; at none left the constructor dies.
    /// </summary>
    public override void Hit(HitParams hitParams, Squat enemy)
    {
        health = Mathf.Max(0, health - hitParams.TotalAttack);
        OnHealthChanged?.Invoke(health);
        if (health == 0)
        {
            Die();
        }
    }
}
