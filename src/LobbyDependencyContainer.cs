using UnityEngine;

/// <summary>
/// The container of the lobby scene: its audio.
/// </summary>
public class LobbyDependencyContainer : MonoBehaviour
{
    public static LobbyDependencyContainer Instance { get; private set; }

    [SerializeField] private ArenaLobbyAudioController audioController;

    public ArenaLobbyAudioController AudioController => audioController;

    private void Awake()
    {
        Instance = this;
    }
}
