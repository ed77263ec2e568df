/// <summary>
/// The states of the constructor entry in the squad bar; NotInited until it is set up.
/// </summary>
public enum ConstructorSquatGUIState
{
    NotInited = 0,
    Blocked,
    UnSelected,
    Selected
}
