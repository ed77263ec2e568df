/*
 * Holds an army's stats on a networked Unity object. Health, vision, unit cap and the unit list
 * are read from the sibling UnitController, and its health and vision events are forwarded to it.
 * Movement speed comes from the controller's base speed, a world multiplier and whether the army
 * is attacking or boosting. Insurance, defending and formation state are SyncVars replicated from
 * the server. Awake must run before any forwarding member is used, because it caches the
 * components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ArmyStats : NetworkBehaviour {
	[SerializeField]
	private ArmyFormation initialFormation;
	private int armyScore;
	private bool boosting;
	/// <summary>
	/// Subscribers are attached directly to UnitController.UpdateHealth, so this works only after
	/// Awake has set unitController.
	/// </summary>
	public event Action<int> HealthChanged {
		add { unitController.UpdateHealth += value; }
		remove { unitController.UpdateHealth -= value; }
	}

	public event EmptyEvent VisionChanged {
		add { unitController.UpdateVision += value; }
		remove { unitController.UpdateVision -= value; }
	}

	public event Action<int> OnInsuranceMeterChanged;

	public int InsuranceMeter {
		get { return insuranceMeter; }
		set { insuranceMeter = value; }
	}

	public int InsuranceMeterTime {
		get { return insuranceMeterTime; }
	}

	public int InsuranceMeterUpdateInterval {
		get { return insuranceMeterUpdateInterval; }
	}

	public int ArmyStructureId {
		get { return armyStructureId; }
		set { armyStructureId = value; }
	}

	public int ArmyId {
		get { return armyId; }
		set { armyId = value; }
	}

	[SerializeField]
	private int insuranceMeterTime = 60;

	[SerializeField]
	private int insuranceMeterUpdateInterval = 5;

	private UnitController unitController;
	private Army army;
	private int armyStructureId;
	private int armyId;
	private float walkSpeedStatMultiplier;

	[Range(1, 5), SerializeField]
	private float boostSpeedMultiplier = 2;
	[Range(0.1f, 1), SerializeField]
	private float attackSpeedMultiplier = 0.5f;
	[SerializeField]
	private float speedTurnMultiplier = 4;
	[SerializeField]
	private float maxTurnSpeed = 4;

	/// <summary>
	/// With a hook set, UNet calls OnChangeInsuranceMeter on clients instead of assigning the
	/// field, so the hook must store the value itself.
	/// </summary>
	[SyncVar(hook = "OnChangeInsuranceMeter")]
	private int insuranceMeter;
	[SyncVar]
	private bool defending;
	[SyncVar(hook = "OnChangeFormation")]
	private ArmyFormation formation;
	[SyncVar]
	private int insurances;
	[SyncVar]
	private bool insured;

	public bool Insured {
		get { return insured; }
		set { insured = value; }
	}

	public bool Defending {
		get { return defending; }
		set { defending = value; }
	}

	public bool Moving {
		get { return moving; }
		set { moving = value; }
	}

	public ArmyFormation Formation {
		get { return formation; }
		set { formation = value; }
	}

	public int Insurances {
		get { return insurances; }
		set { insurances = value; }
	}

	public int Health {
		get { return unitController.Health; }
	}

	public int MaxHealth {
		get { return unitController.MaxHealth; }
	}

	public int Vision {
		get { return unitController.Vision; }
	}

	public float DefaultSpeedSeconds {
		// Example: a SpeedSeconds of 2 with a world multiplier of 1.5 gives 3.
		get { return unitController.SpeedSeconds * walkSpeedStatMultiplier; }
	}

	public float CurrentSpeedSeconds {
		get {
			// Attacking takes precedence over boosting. With a default of 3 and the default
			// multipliers, attacking gives 1.5 and boosting alone gives 6.
			if (army.IsAttacking) {
				return DefaultSpeedSeconds * attackSpeedMultiplier;
			} else if (boosting) {
				return DefaultSpeedSeconds * boostSpeedMultiplier;
			} else {
				return DefaultSpeedSeconds;
			}
		}
	}

	public float CurrentTurnSpeed {
		// Turn speed scales with move speed but is capped. A speed of 3 times 4 gives 12, which is
		// clamped to 4.
		get { return Mathf.Min(CurrentSpeedSeconds * speedTurnMultiplier, maxTurnSpeed); }
	}

	public bool Boosting { get => boosting; set => boosting = value; }

	bool moving;

	public int MaxUnits {
		get { return unitController.MaxUnits; }
	}

	public List<IUnit> Units {
		get { return unitController.BaseUnits; }
	}

	public int ArmyScore {
		get { return armyScore; }
	}

	private void Awake() {
		unitController = GetComponent<UnitController>();
		army = GetComponent<Army>();
		// DependenciesContainerMainGame.Instance and its WorldData must already exist when this
		// component awakes.
		walkSpeedStatMultiplier = DependenciesContainerMainGame.Instance.WorldData.WalkSpeedStatMultiplier;
	}

	void OnChangeFormation(ArmyFormation formation) {
		this.formation = formation;
	}

	/// <summary>
	/// Stores the replicated value, then notifies listeners such as UI with the new meter.
	/// </summary>
	void OnChangeInsuranceMeter(int insuranceMeter) {
		this.insuranceMeter = insuranceMeter;
		print("Insurance Meter: " + insuranceMeter);
		OnInsuranceMeterChanged?.Invoke(insuranceMeter);
	}
}
