using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player in the lobby: it carries the player's id in the match into the game and is ready as soon as it joins.
/// </summary>
public class LobbyPlayer : NetworkLobbyPlayer
{
    [SyncVar] private int playerMatchId;

    public int PlayerMatchId => playerMatchId;

    public override void OnStartLocalPlayer()
    {
        CmdSetPlayerMatchId(DependenciesContainer.Instance.PlayerDataModel.playerId);
        SendReadyToBeginMessage();
    }

    [Command]
    public void CmdSetPlayerMatchId(int playerMatchId)
    {
        this.playerMatchId = playerMatchId;
    }
}
