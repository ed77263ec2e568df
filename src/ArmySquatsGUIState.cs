/// <summary>
/// The states of a squad entry in the squad bar.
/// </summary>
public enum ArmySquatsGUIState
{
    Blocked,
    Unassigned,
    ToPlace,
    ToPlaceSelected,
    Placed,
    PlacedSelected,
    Building
}
