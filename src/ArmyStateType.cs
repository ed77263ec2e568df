/// <summary>
/// The states of an army: standing or moving, and attacking a locked enemy.
/// </summary>
public enum ArmyStateType
{
    DEFAULT,
    ATTACK
}
