using System;
using UnityEngine;

/// <summary>
/// One unit of an army squad. Its stats are those its part container reckons, as the hangar shows them; its health is synced by
/// the squad, and when it runs out the squad removes the unit.
/// </summary>
public class Unit : MonoBehaviour, IUnit
{
    public UnitType unitType;

    private UnitController unitController;
    private int health;
    private int maxHealth;
    private int attack;
    private int vision;
    private int combatRange;
    private int fuel;
    private int movementSpeed;
    private bool alive = true;

    public event Action<int> OnChangeHealth;

    public UnitType UnitType => unitType;
    public UnitPartContainer UnitPartContainer => GetComponent<UnitPartContainer>();
    public UnitVisuals UnitVisuals => GetComponent<UnitVisuals>();
    public int Health => health;
    public int MaxHealth => maxHealth;
    public int Attack => attack;
    public int Vision => vision;
    public int CombatRange => combatRange;
    public int Fuel => fuel;
    public int MovementSpeed => movementSpeed;
    public bool Alive => alive;

    /// <summary>
    /// Creates a unit of the squad from the controller's unit prefab, with the stats of the squad's parts.
    /// </summary>
    public static Unit CreateUnitClient(ArmyDataModel dataModel, ArmyUnitController unitController, ArmyStats armyStats)
    {
        Unit unit = Instantiate(unitController.UnitPrefab);
        unit.unitController = unitController;
        unit.unitType = dataModel.unitType;
        unit.UnitVisuals.ArmyStats = armyStats;
        UnitPartContainer container = unit.UnitPartContainer;
        container.InitFromUnitPartDataModels(dataModel.unitPartIds, dataModel.unitType, 0);
        unit.maxHealth = container.HitPoints;
        unit.attack = container.Attack;
        unit.vision = container.Vision;
        unit.combatRange = container.Range;
        unit.movementSpeed = container.Speed;
        unit.health = unit.maxHealth;
        return unit;
    }

    /// <summary>
    /// A copy of the unit, with its stats, for a squad that grows.
    /// </summary>
    public static Unit AddAditionalUnit(Unit unit)
    {
        Unit newUnit = Instantiate(unit);
        newUnit.unitController = unit.unitController;
        newUnit.health = newUnit.maxHealth;
        return newUnit;
    }

    /// <summary>
    /// Each hit takes the attack per hit off the unit's health.
    /// </summary>
    public void GetHit(HitParams hitParams)
    {
        ChangeHealth(health - hitParams.AttackPerHit);
    }

    public void ChangeHealth(int health)
    {
        this.health = Mathf.Max(0, health);
        OnChangeHealth?.Invoke(this.health);
        if (this.health == 0 && alive)
        {
            alive = false;
            unitController.KillUnit(this);
        }
    }
}
