public static class MatchMakingStateExtensions
{
    /// <summary>
    /// Check if the statemachine has finished setting up the match
    /// </summary>
    public static bool IsReady(this MatchMakingState state)
    {
        // Ready means the session is set up on this side, not that the match has started.
        return state == MatchMakingState.ClientReady || state == MatchMakingState.HostReady;
    }

    /// <summary>
    /// Check if the statemachine is currently starting a match
    /// </summary>
    public static bool IsStarting(this MatchMakingState state)
    {
        // Plain Starting is the phase before host or client is known.
        return state == MatchMakingState.StartingClient || state == MatchMakingState.StartingHost || state == MatchMakingState.Starting;
    }

    /// <summary>
    /// Check if the statemachine is currently stopping a match
    /// </summary>
    public static bool IsStopping(this MatchMakingState state)
    {
        return state == MatchMakingState.StoppingClient || state == MatchMakingState.StoppingHost;
    }
    
    /// <summary>
    /// Check if the client is joining
    /// </summary>
    public static bool IsClient(this MatchMakingState state)
    {
        return state == MatchMakingState.StartingClient || state == MatchMakingState.ClientReady || state == MatchMakingState.StoppingClient;
    }

    /// <summary>
    /// Check if the host is hosting
    /// </summary>
    public static bool IsHost(this MatchMakingState state)
    {
        return state == MatchMakingState.StartingHost || state == MatchMakingState.HostReady || state == MatchMakingState.StoppingHost;
    }

    /// <summary>
    /// If the state is ready, change the state to a stopping state
    /// </summary>
    public static MatchMakingState ToStopState(this MatchMakingState state)
    {
        if (state.IsHost())
        {
            return MatchMakingState.StoppingHost;
        }

        // Client is the fallback, so Offline, Starting and client states all stop as client.
        return MatchMakingState.StoppingClient;
    }

    /// <summary>
    /// Check if the state is currently in the middle of a transition
    /// </summary>
    public static bool IsBusy(this MatchMakingState state)
    {
        // Starting and stopping are busy
        return state.IsStarting() || state.IsStopping();
    }

}
