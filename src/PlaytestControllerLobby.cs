using UnityEngine;

/// <summary>
/// Play-tests the lobby without an arena picked in the overworld: the arena is ServerAPI's mock
/// arena for two players.
/// </summary>
public class PlaytestControllerLobby : MonoBehaviour
{
    public int Init()
    {
        return DependenciesContainer.Instance.ServerAPI.MockArena2P;
    }
}
