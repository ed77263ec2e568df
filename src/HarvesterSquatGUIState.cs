/// <summary>
/// The states of the harvester entry in the squad bar; NotInited until it is set up.
/// </summary>
public enum HarvesterSquatGUIState
{
    NotInited = 0,
    Blocked,
    UnSelected,
    Selected
}
