using System;
using UnityEngine;

/// <summary>
/// The container of a field scene (the battle, and the map editor whose fields read it): the world
/// data, the field, the main camera and the local player's army.
/// </summary>
public class DependenciesContainerMainGame : MonoBehaviour
{
    public static DependenciesContainerMainGame Instance { get; private set; }

    [SerializeField]
    private WorldData worldData;
    [SerializeField]
    private FieldGroup fieldGroup;
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private FieldMapCamera fieldMapCamera;
    [SerializeField]
    private FieldActionsGUI fieldActionsGUI;
    [SerializeField]
    private MainGameAudioController audioController;
    [SerializeField]
    private GameModeManager gameModeManager;
    [SerializeField]
    private OverlayHandler overlayHandler;
    [SerializeField]
    private SquadDock squadDock;

    private Army army;

    /// <summary>
    /// Raised when the local army is set, which happens after the scene has started.
    /// </summary>
    public event Action<Army> ArmyChanged;

    public WorldData WorldData => worldData;

    public FieldGroup FieldGroup => fieldGroup;

    public Camera MainCamera => mainCamera;

    public FieldMapCamera FieldMapCamera => fieldMapCamera;

    public FieldActionsGUI FieldActionsGUI => fieldActionsGUI;

    public MainGameAudioController AudioController => audioController;

    public GameModeManager GameModeManager => gameModeManager;

    public OverlayHandler OverlayHandler => overlayHandler;

    public SquadDock SquadDock => squadDock;

    /// <summary>
    /// The local player's army structure; it sets itself when the local player starts.
    /// </summary>
    public ArmyStructure LocalArmyStructure { get; set; }

    public Army Army
    {
        get { return army; }
        set
        {
            army = value;
            ArmyChanged?.Invoke(army);
        }
    }

    private void Awake()
    {
        Instance = this;
    }
}
