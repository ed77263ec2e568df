/// <summary>
/// Whether the player can use a unit part.
/// </summary>
public enum UnitPartAvailabilityState
{
    Locked,
    Unlocked,
    Blueprint,
    TierBasic,
}
