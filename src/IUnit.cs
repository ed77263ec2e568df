/// <summary>
/// One unit of a squad, whose health the network sync sets.
/// </summary>
public interface IUnit
{
    void ChangeHealth(int health);
}
