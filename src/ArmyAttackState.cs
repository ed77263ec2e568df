/*
 * Runs an army's attack on its locked enemy. Entering subscribes to the enemy's unit deaths for
 * XP, starts the units attacking, records a Battle between both sides and starts a coroutine that
 * hits the enemy once per interval. The routine ends when the lock is cleared, the enemy moves
 * beyond Vision distance or no units remain; after a cooldown it clears the path and returns the
 * machine to DEFAULT. Exiting unsubscribes, stops coroutines and drops the battle.
 */
using System.Collections;
using UnityEngine;

public class ArmyAttackState : ArmyState
{
	[SerializeField]
	private float attackCooldownTime = 1f;

	private Battle activeBattle;
    private Squat currentEnemy;

	public override ArmyStateType ArmyStateName { get { return ArmyStateType.ATTACK; } }

	public override void EnterState(FieldPath path)
	{
		currentEnemy = armyStateMachine.LockedEnemy;
        currentEnemy.OnBeforeUnitDies += OnEnemyUnitKilled;
		StartAttack();
	}

    /// <summary>
    /// Called once for each enemy unit about to die, so killing three units adds three times
    /// EnemyXp to this army's structure.
    /// </summary>
    private void OnEnemyUnitKilled(int unitIndex)
    {
        if (currentEnemy != null)
        {
            int xpFromKill = currentEnemy.EnemyXp;
            armyStateMachine.ArmyStructure.AddXP(xpFromKill);
        }
    }

	public override void ExitState()
	{
        if (currentEnemy != null)
        {
            currentEnemy.OnBeforeUnitDies -= OnEnemyUnitKilled;
        }
        currentEnemy = null;
		unitController.StopAttack();
		StopAllCoroutines();
		FinishBattle();
	}

	public override void Move(FieldPath path)
	{
		armyStats.Moving = true;
		unitController.StopAttack();
		StopAttack();
		MoveAction(path, () => { }, () => armyStats.Moving = false);
	}

	public override void UpdateState()
	{
	}

	public override void Attack(Squat enemy)
	{
		// Re-issuing the current target does nothing. Any other target first clears the lock,
		// because the base method only acts when no enemy is locked.
		if (enemy == armyStateMachine.LockedEnemy)
			return;

		armyStateMachine.LockedEnemy = null;
		if (enemy == null)
		{
			unitController.StopAttack();
			StopAttack();
		}

		base.Attack(enemy);
	}

	void StartAttack()
	{
		unitController.StartAttack(armyStateMachine.LockedEnemy);
		CreateBattle();
		StartCoroutine(AttackRoutine());
	}

	void CreateBattle()
	{
		Squat enemySquat = armyStateMachine.LockedEnemy;
		activeBattle = new Battle(new BattlePlayerEnitiy(army.ArmyStructure.MyPlayerId, army.Id, army.XpPerUnit),
								  new BattlePlayerEnitiy(enemySquat.ArmyStructure.MyPlayerId, enemySquat.Id, enemySquat.XpPerUnit));
	}

	void FinishBattle()
	{
		activeBattle = null;
	}

	public override void StopAttack()
	{
		base.StopAttack();
        army.ClearPathFromServer();
		armyStateMachine.Transition(ArmyStateType.DEFAULT, FieldPath.CreateEmptyPath());
	}

    protected IEnumerator AttackRoutine()
    {
        // AttackSpeed is used as whole seconds between hits, and one wait object is reused on each
        // pass.
        int attackIntervalTime = army.AttackSpeed;
        var waitForSeconds = new WaitForSeconds(attackIntervalTime);

        while (armyStateMachine.LockedEnemy != null)
        {
            if (armyStateMachine.LockedEnemy.CurrentField.Coordinates.DistanceTo(army.CurrentField.Coordinates) > army.Vision ||
                unitController.BaseUnits.Count == 0)
            {
                break;
            }

            int attackPerHit = unitController.Attack;
            int attackCount = unitController.NrOfAttacks;
            HitParams hitParams = new HitParams(attackPerHit, attackCount, 0);
            armyStateMachine.LockedEnemy.Hit(hitParams, army);

            yield return waitForSeconds;
        }
        // The lock is cleared before the cooldown, so an Attack call during the wait passes the
        // base lock check.
        armyStateMachine.LockedEnemy = null;
        unitController.StopAttack();
        yield return new WaitForSeconds(attackCooldownTime);
        StopAttack();
    }
}
