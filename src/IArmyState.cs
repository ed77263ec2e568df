/// <summary>
/// A state of an army's state machine.
/// </summary>
public interface IArmyState
{
    ArmyStateType ArmyStateName { get; }
    /// <summary>
    /// Hands the state the state machine it belongs to, the army's unit controller and its stats.
    /// </summary>
    void Init(ArmyStateMachine armyStateMachine, UnitController unitController, ArmyStats armyStats);
    void EnterState(FieldPath path);
    void ExitState();
    void UpdateState();
    void Move(FieldPath path);
    /// <summary>
    /// Move, Attack and ChangeFormation each have a matching Can query, which lets the current
    /// state decline that order.
    /// </summary>
    bool CanMove(FieldPath path);
    void Attack(Squat enemy);
    bool CanAttack(Field field);
    void StopAttack();
    void Hit(HitParams hitParams, Squat enemy);
    void ChangeFormation(ArmyFormation formation);
    bool CanChangeFormation(FieldPath path);
}
