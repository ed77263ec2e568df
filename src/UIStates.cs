/// <summary>
/// The states of the in-game UI
/// </summary>
public enum UIStates
{
    Main,
    Build
}
