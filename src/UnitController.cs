/*
 * Base of the unit controllers of a squat. Init keeps the squad's data model and network
 * controller and then hands over to the subclass. The Health and Vision setters raise UpdateHealth
 * and UpdateVision, while stats, walking, turning and attacking are left to subclasses. A death
 * takes two steps: KillUnit finds the unit's index and sends it with the squad's slot through the
 * ArmyStructureNetworkController, and OnKillUnitClient raises OnUnitDies and then lets the
 * subclass remove the unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The units of a squat: their stats, health and vision, and how they walk, turn, shoot, take hits and die.
/// </summary>
public abstract class UnitController : NetworkBehaviour
{
    /// <summary>
    /// Subclasses can write health and maxHealth directly; only the Health setter raises
    /// UpdateHealth, so a direct write notifies nobody.
    /// </summary>
    protected int health;
    protected int maxHealth;
    private int vision;

    protected ArmyDataModel dataModel;
    protected ArmyStructureNetworkController armyStructureNetworkController;

    public event Action<int> OnUnitDies;
    public event Action<int> UpdateHealth;
    public event EmptyEvent UpdateVision;

    #region Stats
    public abstract string Name { get; }
    public abstract UnitType UnitType { get; }
    public abstract float BuildTime { get; }
    public abstract float SpeedSeconds { get; }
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
    public abstract int NrOfAttacks { get; }
    public abstract int MaxUnits { get; }
    public abstract Squat Squad { get; }
    public abstract List<IUnit> BaseUnits { get; }
    #endregion

    public int Health
    {
        get { return health; }
        set
        {
            health = value;
            UpdateHealth?.Invoke(health);
        }
    }

    public int MaxHealth => maxHealth;

    public int Vision
    {
        get { return vision; }
        set
        {
            vision = value;
            UpdateVision?.Invoke();
        }
    }

    /// <summary>
    /// Init must run before KillUnit, which uses the network controller stored here. OnInit comes
    /// last so that the subclass already sees both fields set.
    /// </summary>
    public void Init(ArmyDataModel dataModel, ArmyStructureNetworkController armyStructureNetworkController)
    {
        this.dataModel = dataModel;
        this.armyStructureNetworkController = armyStructureNetworkController;
        OnInit(dataModel);
    }

    public void GetHit(HitParams hitParams)
    {
        OnGetHit(hitParams);
    }

    /// <summary>
    /// A unit's health ran out: the server tells every client to remove it from the squad.
    /// </summary>
    public void KillUnit(IUnit unit)
    {
        int index = GetUnitIndex(unit);
        // A negative index means the unit is not one of this controller's units, so no death is
        // counted and nothing is sent. Unit.ChangeHealth calls KillUnit only once per unit,
        // guarded by its alive flag.
        if (index >= 0)
        {
            Squad.AddUnitDeathOnField();
            armyStructureNetworkController.KillUnit(Squad.SlotIndex, index);
        }
    }

    public void OnKillUnitClient(int unitIndex)
    {
        // Listeners get the index before OnKillUnit removes the unit, so at that moment it still
        // points at the unit that died.
        OnUnitDies?.Invoke(unitIndex);
        OnKillUnit(unitIndex);
    }

    protected abstract void OnInit(ArmyDataModel dataModel);
    protected abstract void CalculateStats();
    protected abstract int GetUnitIndex(IUnit unit);
    protected abstract void OnGetHit(HitParams hitParams);

    public abstract void OnKillUnit(int unitIndex);
    public abstract void StartAttack(Squat enemy);
    public abstract void StopAttack();
    public abstract void StartWalking();
    public abstract void StopWalking();
    public abstract IEnumerator TurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds, Action<Quaternion> finishedHandler = null, bool sync = true);
    public abstract IEnumerator RotateAllUnitsRoutine(Quaternion toRotation, bool sync = true);
}
