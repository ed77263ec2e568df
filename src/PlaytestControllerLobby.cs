using UnityEngine;

/// <summary>
/// Play-testing the lobby on its own: no arena was picked, so the two-player mock arena is used.
/// </summary>
public class PlaytestControllerLobby : MonoBehaviour
{
    /// <summary>
    /// The id of the arena to play.
    /// </summary>
    public int Init()
    {
        return DependenciesContainer.Instance.ServerAPI.MockArena2P;
    }
}
