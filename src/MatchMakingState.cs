/// <summary>
/// Where the lobby is in finding, holding or leaving a match.
/// </summary>
public enum MatchMakingState
{
    Offline,
    Starting,
    StartingHost,
    StartingClient,
    HostReady,
    ClientReady,
    InMatch,
    StoppingHost,
    StoppingClient,
}
