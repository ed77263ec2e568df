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

    /// <summary>
    /// The unit part its stats come from, looked up on first use.
    /// </summary>
    private UnitPartDataModel Part => part ?? (part = DependenciesContainer.Instance.UnitPartsInterpeter.GetById(constructorPartId));
    private int health;

    public override event Action<int> OnHealthChanged;
    public override event Action<int> OnChangeFocus;
    public override event Action<int> OnBeforeUnitDies;

    /// <summary>
    /// How many fields around it the constructor takes up: the radius of a spawn point.
    /// </summary>
    public int FieldRadius => FieldContent.SpawnPoint.GetFieldRadius();

    #region Squad properties
    public override int Vision => Part.Vision;
    public override int Health => health;
    public override int MaxHealth => Part.Health + Part.Armor;
    public override int Id => constructorId;
    public override bool IsPlayable => false;
    public override string Name => Part.Name;
    public override UnitType UnitType => UnitType.Constructor;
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
        health = MaxHealth;
    }

    /// <summary>
    /// The local player's constructor shows the fields within its vision.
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
