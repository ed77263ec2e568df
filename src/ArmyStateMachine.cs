using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state machine of an army: its states register under their names, the current one gets the
/// orders (move, attack, hit) and, for the local player's army, the updates.
/// </summary>
public abstract class ArmyStateMachine : Squat
{
    private readonly Dictionary<ArmyStateType, IArmyState> states = new Dictionary<ArmyStateType, IArmyState>();
    private IArmyState currentState;

    public Squat LockedEnemy { get; set; }

    public bool IsAttacking => LockedEnemy != null || (currentState != null && currentState.ArmyStateName == ArmyStateType.ATTACK);

    /// <summary>
    /// Initialises every state component of the army and enters DEFAULT standing still.
    /// </summary>
    protected void Init(ArmyStateMachine armyStateMachine, UnitController unitController, ArmyStats armyStats)
    {
        foreach (ArmyState state in GetComponents<ArmyState>())
        {
            state.Init(armyStateMachine, unitController, armyStats);
        }
        currentState = states[ArmyStateType.DEFAULT];
        currentState.EnterState(FieldPath.CreateEmptyPath());
    }

    public void AddState(ArmyStateType stateType, IArmyState state)
    {
        states[stateType] = state;
    }

    /// <summary>
    /// Leaves the current state and enters the given one with the path (null when there is none).
    /// </summary>
    public void Transition(ArmyStateType stateType, FieldPath path)
    {
        currentState.ExitState();
        currentState = states[stateType];
        currentState.EnterState(path);
    }

    private void Update()
    {
        if (isInited && IsLocalSquat())
        {
            currentState.UpdateState();
        }
    }

    public override bool CanAttack(Field field) => currentState.CanAttack(field);

    public override void AttackSquat(Squat target) => currentState.Attack(target);

    public void StopAttack() => currentState.StopAttack();

    public override bool CanMove(FieldPath path) => currentState.CanMove(path);

    public override void Move(FieldPath path) => currentState.Move(path);

    public override void Hit(HitParams hitParams, Squat enemy) => currentState.Hit(hitParams, enemy);
}
