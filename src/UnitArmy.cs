/// <summary>
/// An army of units (the squads other than the hero); its units are kept by its ArmyUnitController.
/// </summary>
public class UnitArmy : Army
{
    public override UnitController UnitController => GetComponent<ArmyUnitController>();
}
