using System;
using UnityEngine;

/// <summary>
/// The one container of the game's services and global assets. The first scene creates it; Init
/// makes it the instance and keeps it across scene changes.
/// </summary>
public class DependenciesContainer : MonoBehaviour
{
    public static DependenciesContainer Instance { get; private set; }

    [SerializeField] private ServerAPI serverAPI;
    [SerializeField] private ApplicationSettings settings;
    [SerializeField] private SceneAsyncChangerScriptebleObject sceneAsyncChangerScriptebleObject;
    [SerializeField] private SceneAsyncChanger sceneAsyncChanger;
    [SerializeField] private ScreenShake screenShake;

    /// <summary>
    /// Raised once Init has created the services.
    /// </summary>
    public event Action OnAfterInit;

    /// <summary>
    /// True once Init made this the container of the game.
    /// </summary>
    public bool IsInUse { get; private set; }

    /// <summary>
    /// Set when a scene is play-tested on its own with a mock user.
    /// </summary>
    public bool MockMode { get; set; }

    #region Properties
    public ServerAPI ServerAPI => serverAPI;
    public ApplicationSettings Settings => settings;
    public SceneAsyncChangerScriptebleObject SceneAsyncChangerScriptebleObject => sceneAsyncChangerScriptebleObject;
    public SceneAsyncChanger SceneAsyncChanger => sceneAsyncChanger;
    public ScreenShake ScreenShake => screenShake;
    #endregion

    /// <summary>
    /// Makes this the container of the game and keeps it across scenes.
    /// </summary>
    public void Init()
    {
        Instance = this;
        IsInUse = true;
        DontDestroyOnLoad(gameObject);
        OnAfterInit?.Invoke();
    }
}
