using UnityEngine.Networking;

/// <summary>
/// The match's network object of a player (spawned for each player's army structure): it ends the match.
/// </summary>
public class GameNetworkController : NetworkBehaviour
{
    /// <summary>
    /// The player with this match id has lost: every client leaves the match, the loser with a loss.
    /// </summary>
    public void FinishGame(int playerMatchId)
    {
        CmdFinishGame(playerMatchId);
    }

    [Command]
    public void CmdFinishGame(int playerMatchId)
    {
        RpcFinishGame(playerMatchId);
    }

    [ClientRpc]
    public void RpcFinishGame(int playerMatchId)
    {
        ArmyStructure local = DependenciesContainerMainGame.Instance.LocalArmyStructure;
        DependenciesContainerMainGame.Instance.GameModeManager.ExitGame(local.PlayerMatchId != playerMatchId);
    }
}
