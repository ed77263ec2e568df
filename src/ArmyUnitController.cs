/*
 * Runs a squad of several Unit objects as if it were one unit. OnInit creates the units from the
 * data model under unitsRoot. StartStats then copies per-unit values from the first unit, and
 * CalculateStats sums the health of the living units. Most stat properties read units[0], so they
 * need at least one unit. Incoming hits fall on random units, each kill removes a unit and
 * recomputes health, and removing the last unit kills the army. Attack and movement calls are
 * passed on to ArmyVisuals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Army), typeof(ArmyVisuals), typeof(ArmyStats))]
public class ArmyUnitController : UnitController
{
	/// <summary>
	/// Filled in OnInit and shrunk by OnKillUnit. The getters that read index 0 throw once the list
	/// is empty.
	/// </summary>
	private List<Unit> units;

	private ArmyVisuals armyVisuals;

	/// <summary>
	/// Set from Army.SlotIndex in Awake and sent to the data service when Build adds a unit.
	/// </summary>
	private int armyId;

	[SerializeField]
	protected ArmyAudioController audioController;

	[SerializeField]
	private GameObject unitsRoot;

	[SerializeField]
	private Unit unitPrefab;

	[SerializeField]
	private float movementSpeed;

	private ArmyStats armyStats;

	private UnitArmy army;

	private int combatRange;

	private float attackSpeed;

	[SerializeField]
	private int maxUnits = 10;

	private HashSet<UnitType> unitTypes;

	public override string Name
	{
		get { return string.Empty; }
	}

	public override UnitType UnitType
	{
		get { return units[0].UnitType; }
	}

	public override float BuildTime
	{
		get { return units[0].UnitPartContainer.BuildTime; }
	}

	public override int RespawnTime
	{
		get { return units[0].UnitPartContainer.RespawnTime; }
	}

	public override int AttackSpeed
	{
		get { return units[0].UnitPartContainer.AttackSpeed; }
	}

	public override int DamagePerSecond
	{
		get { return units[0].UnitPartContainer.DamagePerSecond; }
	}

	public override int Tier
	{
		get { return 0; }
	}

	public override int PlayerXp
	{
		get { return units[0].UnitPartContainer.PlayerXP; }
	}

	public override int EnemyXp
	{
		get { return units[0].UnitPartContainer.EnemyXP; }
	}

	public override int Attack
	{
		get { return units[0].Attack; }
	}

	public override int Armor
	{
		get { return units[0].UnitPartContainer.Armor; }
	}

	public override int Speed
	{
		get { return units[0].UnitPartContainer.Speed; }
	}

	public override int Range
	{
		get { return units[0].UnitPartContainer.Range; }
	}

	public override int ScrapDrop
	{
		get { return units[0].UnitPartContainer.ScrapDrop; }
	}

	public override int FuelDrop
	{
		get { return units[0].UnitPartContainer.FuelDrop; }
	}

	public override int UraniumDrop
	{
		get { return units[0].UnitPartContainer.UraniumDrop; }
	}

	public override Squat Squad
	{
		get { return army; }
	}

	public override List<IUnit> BaseUnits
	{
		get { return ListUtils.CastListUp<IUnit, Unit>(units); }
	}

	public override int NrOfAttacks
	{
		// One attack per remaining unit, so a squad of four attacks four times.
		get { return units.Count; }
	}

	public override float SpeedSeconds
	{
		get { return movementSpeed; }
	}

	public float SpeedFields
	{
		// Division happens before doubling: movementSpeed 3 with InnerRadius 1.5 gives 3 / 1.5 * 2
		// = 4.
		get { return movementSpeed / SingletonScriptableObject<FieldMetrics>.Instance.InnerRadius * 2; }
	}

	public override int MaxUnits
	{
		get { return maxUnits; }
	}

	public int TotalDefense { get; private set; }

	public Unit UnitPrefab
	{
		get { return unitPrefab; }
	}

	public List<Unit> Units
	{
		get { return units; }
	}

	public int ArmyId
	{
		get { return armyId; }
		set { armyId = value; }
	}

	/// <summary>
	/// Creates the collections here so they exist before OnInit adds to them. ArmyId can later
	/// replace the slot index.
	/// </summary>
	private void Awake()
	{
		units = new List<Unit>();

		army = GetComponent<UnitArmy>();

		armyVisuals = GetComponent<ArmyVisuals>();

		armyStats = GetComponent<ArmyStats>();

		unitTypes = new HashSet<UnitType>();

		armyId = GetComponent<Army>().SlotIndex;
	}

	protected override void OnInit(ArmyDataModel dataModel)
	{
		audioController.SetType(dataModel.unitType);

		for (var i = 0; i < dataModel.unitCount; i++)
		{
			var newUnit = Unit.CreateUnitClient(dataModel, this, armyStats);
			units.Add(newUnit);
			newUnit.transform.SetParent(unitsRoot.transform);
		}

		// StartStats reads units[0], so it must run after the loop. The formation is applied only
		// once every unit is parented.
		StartStats();

		armyVisuals.ApplyFormation();
	}

	public override void StartAttack(Squat enemy)
	{
		armyVisuals.CallRpcStartAttack(enemy.netId);
	}

	public override void StopAttack()
	{
		armyVisuals.CallRpcStopAttack();
	}

	public override void StartWalking()
	{
		armyVisuals.StartWalking();
	}

	public override void StopWalking()
	{
		armyVisuals.StopWalking();
	}

	public override IEnumerator TurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds, Action<Quaternion> finishedHandler = null, bool sync = true)
	{
		yield return StartCoroutine(armyVisuals.TurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds, finishedHandler, sync));
	}

	public override IEnumerator RotateAllUnitsRoutine(Quaternion toRotation, bool sync = true)
	{
		yield return StartCoroutine(armyVisuals.RotateAllUnitsRoutine(toRotation, sync));
	}

	private void OnCreateUnitSuccess(ArmyDataModel unitDataModel)
	{
		print("Successfully created Unit with type: " + unitDataModel.unitType);
	}

	private void OnCreateUnitFailure(string message)
	{
		print("Failed creating Unit on the datasever, message: " + message);
	}

	/// <summary>
	/// Adds the visual unit through ArmyVisuals and asks the data service for one more unit on this
	/// army. Both callbacks only log, and the units list is not changed here.
	/// </summary>
	public void Build(Unit unitPrefab)
	{
		armyVisuals.AddAditionalUnit(unitPrefab);

		DependenciesContainer.Instance.ArmyDataService.AddUnits(armyId, 1, OnCreateUnitSuccess, OnCreateUnitFailure);
	}

	/// <summary>
	/// unitIndex must be a valid index into units. The death visual plays first, then the unit
	/// leaves the list so that CalculateStats counts only the rest. Its object is destroyed
	/// afterwards.
	/// </summary>
	public override void OnKillUnit(int unitIndex)
	{
		audioController.UnitDie();

		var toDie = units[unitIndex];

		toDie.UnitVisuals.Die(transform);

		units.Remove(toDie);

		CalculateStats();

		Destroy(toDie.gameObject);

		if (units.Count == 0)
		{
			Die();
		}
	}

	protected override int GetUnitIndex(IUnit unit)
	{
		// Matches by reference against the list and returns -1 when nothing matches.
		var found = unit as Unit;

		if (unit == null)
		{
			return -1;
		}

		for (var i = 0; i < units.Count; i++)
		{
			if (found == units[i])
			{
				return i;
			}
		}

		return -1;
	}

	private void StartStats()
	{
		// The first unit's values stand for the whole army.
		movementSpeed = units[0].MovementSpeed;

		Vision = units[0].Vision;

		combatRange = units[0].CombatRange;

		// For example, five units with 20 max health give 100. This total is set only here, not
		// when units die.
		maxHealth = units[0].MaxHealth * units.Count;

		CalculateStats();

	}

	/// <summary>
	/// With an empty list it returns early and leaves health unchanged. Otherwise it adds up Health
	/// and collects unit types, skipping units that are not Alive.
	/// </summary>
	protected override void CalculateStats()
	{
		var allUnits = Units;
		var count = allUnits.Count;

		if (count == 0)
		{
			return;
		}

		health = 0;

		unitTypes.Clear();

		foreach (var unit in allUnits)
		{
			if (!unit.Alive)
			{
				continue;
			}

			unitTypes.Add(unit.unitType);
			health += unit.Health;
		}

		Health = health;
	}

	public int TotalAttack
	{
		get
		{
			// Uses the first unit's attack for all units: three units at 7 give 21.
			return units[0].Attack * units.Count;
		}
	}

	/// <summary>
	/// Each of AttackCount hits picks a random unit from the current list, since Random.Range with
	/// ints excludes the upper bound. The loop stops early once no units remain.
	/// </summary>
	protected override void OnGetHit(HitParams hitParams)
	{
		for (var i = 0; i < hitParams.AttackCount; i++)
		{
			if (units.Count == 0)
			{
				break;
			}
			DependenciesContainerMainGame.Instance.AudioController.SetMusicCombatIntensity(2);
			audioController.BulletHit();
			Units[UnityEngine.Random.Range(0, Units.Count)].GetHit(hitParams);
		}
	}

	private void OnDeleteUnitSuccess()
	{
		print("Succeeded deleting Unit");
	}

	private void OnDeleteUnitFailure(string message)
	{
		print("Failed deleting Unit, message: " + message);
	}

	/// <summary>
	/// Passes the army's death on to the UnitArmy component.
	/// </summary>
	private void Die()
	{
		army.Die();
	}
}
