/// <summary>
/// How the units of a squad stand.
/// </summary>
public enum ArmyFormation
{
    Square
}
