using UnityEngine;

/// <summary>
/// The hangar scene's container: its audio controller and its camera. It wakes before the hangar's
/// state machine and states, which read it in their Awake.
/// </summary>
public class DependenciesContainerHangar : MonoBehaviour
{
    public static DependenciesContainerHangar Instance { get; private set; }

    [SerializeField]
    private BuildInspectAudioController hangarAudioController;
    [SerializeField]
    private Camera mainCamera;

    public BuildInspectAudioController HangarAudioController => hangarAudioController;

    public Camera MainCamera => mainCamera;

    private void Awake()
    {
        Instance = this;
    }
}
