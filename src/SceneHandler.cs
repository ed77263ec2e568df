using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Events;

/// <summary>
/// Changes the scene
/// </summary>
public class SceneHandler : MonoBehaviour
{
    public delegate void NewSceneLoad();
    public event NewSceneLoad OnLoad;

    /// <summary>
    /// If I should load a network scene or not
    /// </summary>
    [SerializeField] private bool networked;

    /// <summary>
    /// Singleton
    /// </summary>
    public static SceneHandler Instance { get; private set; }

    public void LoadScene(string sceneName, bool networked)
    {
        // Subscribers run before the switch, while the current scene is still loaded.
        if (OnLoad != null) OnLoad.Invoke();
        if (!networked)
            SceneManager.LoadScene(sceneName);
        else
            NetworkManager.singleton.ServerChangeScene(sceneName);
    }

    /// <summary>
    /// Uses the serialized networked flag as the default.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        LoadScene(sceneName, networked);
    }
}
