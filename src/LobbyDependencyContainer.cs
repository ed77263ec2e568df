using UnityEngine;

/// <summary>
/// What the lobby scene hands on: its audio controller.
/// </summary>
public class LobbyDependencyContainer : MonoBehaviour
{
    [SerializeField] private ArenaLobbyAudioController audioController;

    public static LobbyDependencyContainer Instance { get; private set; }

    public ArenaLobbyAudioController AudioController => audioController;

    private void Awake()
    {
        Instance = this;
    }
}
