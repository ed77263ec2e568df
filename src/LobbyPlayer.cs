using UnityEngine.Networking;

/// <summary>
/// A player in the lobby. There is no lobby screen to press ready on, so it readies itself; its
/// match id is its slot in the lobby.
/// </summary>
public class LobbyPlayer : NetworkLobbyPlayer
{
    public int PlayerMatchId => slot;

    private void Start()
    {
        SendReadyToBeginMessage();
    }
}
