/// <summary>
/// The shapes a squad stands in.
/// </summary>
public enum ArmyFormation
{
    Square,
}
