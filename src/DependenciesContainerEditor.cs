using UnityEngine;

/// <summary>
/// The map editor scene's container of the global data its scripts read.
/// </summary>
public class DependenciesContainerEditor : MonoBehaviour
{
    public static DependenciesContainerEditor Instance { get; private set; }

    [SerializeField]
    private WorldData worldData;

    public WorldData WorldData => worldData;

    private void Awake()
    {
        Instance = this;
    }
}
