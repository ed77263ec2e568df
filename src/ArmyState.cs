/*
 * Shared base for the army's states. Init wires each state to the state machine, which is also the
 * Army itself, and registers the state under its ArmyStateName. An attack order locks an enemy and
 * transitions to ATTACK, either at once or, while the army is moving, on the FieldUnit's next
 * field change. CanAttack and CanMove gate orders by target, range, reachability and defending,
 * and MoveAction hands paths to the FieldUnit to walk.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public abstract class ArmyState : NetworkBehaviour, IArmyState
{
	private FieldUnit fieldUnit;
	protected ArmyStateMachine armyStateMachine;
	protected Army army;
	protected UnitController unitController;
	protected ArmyStats armyStats;
	protected ArmyStateType key;
	protected FieldGroup fieldGroup;
	private Action pendingAttack;

	public abstract ArmyStateType ArmyStateName { get; }
	public abstract void EnterState(FieldPath path);
	public abstract void ExitState();
	public abstract void UpdateState();
	public abstract void Move(FieldPath path);

	public virtual void Init(ArmyStateMachine armyStateMachine, UnitController unitController, ArmyStats armyStats)
	{
		this.armyStateMachine = armyStateMachine;
		// The cast requires the machine passed in to be an Army; any other type throws
		// InvalidCastException.
		this.army = (Army)armyStateMachine;
		this.unitController = unitController;
		this.armyStats = armyStats;
		this.fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
		// A state may take an attack order while another state's walk is under way.
		this.fieldUnit = GetComponent<FieldUnit>();

		armyStateMachine.AddState(ArmyStateName, this);
	}

	public virtual void ChangeFormation(ArmyFormation formation)
	{
		armyStats.Formation = formation;
	}

	public virtual bool CanChangeFormation(FieldPath path)
	{
		return path.ToSelf;
	}

	public virtual void Attack(Squat enemy)
	{
		if ((armyStateMachine.LockedEnemy == null) && (enemy != null))
		{
			// While the army is moving, locking and the attack transition are deferred until the
			// unit reaches its next field; a later call replaces the deferred attack.
			if (armyStats.Moving)
			{
				// The previous pendingAttack is removed first, so only one deferred attack stays
				// subscribed. Removing it when it is null has no effect.
				fieldUnit.OnFieldChangedTrigger -= pendingAttack;
				pendingAttack = () =>
				{
					fieldUnit.StopWalking();
					armyStateMachine.LockedEnemy = enemy;
					armyStateMachine.Transition(ArmyStateType.ATTACK, null);
				};
				fieldUnit.OnFieldChangedTrigger += pendingAttack;
			}
			else
			{
				armyStateMachine.LockedEnemy = enemy;
				armyStateMachine.Transition(ArmyStateType.ATTACK, null);
			}
		}
	}

    public bool CanAttack(Field field)
    {
        Field currentField = army.CurrentField;
        // An attack needs an occupied field held by another structure, within Vision distance of
        // the army's field, with no attack already under way.
        return
            field.Squat != null                                        &&
            !field.Squat.IsInSameStructure(army)                       &&
            currentField.Coordinates.DistanceTo(field.Coordinates) <= army.Vision &&
            !armyStateMachine.IsAttacking;
    }

	public virtual void StopAttack()
	{
		armyStateMachine.LockedEnemy = null;
	}

	public virtual bool CanMove(FieldPath path)
	{
		var field = fieldGroup.GetField(path.DestinationIndex);
		var canReach = path.CanReach(armyStateMachine, fieldGroup);
		// A move is refused onto an occupied destination or while defending, even when the path is
		// reachable.
		return canReach && field.Squat == null && !armyStats.Defending;
	}

	private bool IsFieldVisible(Field targetField)
	{
		var fieldsAndVisibility = fieldGroup.GetAdjacentFields(army.CurrentField, armyStats.Vision);
		for (int i = 0; i < fieldsAndVisibility.Fields.Count; ++i)
		{
			int index = fieldsAndVisibility.Fields[i].Index;
			if (index == targetField.Index)
			{
				// The blocked flags are looked up by field index, not by loop position. A target
				// outside the Vision range returns false.
				return !fieldsAndVisibility.IsVisionBlockedPerFieldIndex[index];
			}
		}
		return false;
	}

	public virtual void Hit(HitParams hitParams, Squat enemy)
	{
		unitController.GetHit(hitParams);
	}

	protected void MoveAction(FieldPath path, Action reachFieldAction, Action finishAction)
	{
		fieldUnit = GetComponent<FieldUnit>();
		fieldUnit.Travel(path, reachFieldAction, finishAction);
	}
}
