using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the example does, in a fresh world with its own save folder.
/// </summary>
public static class GameWorld
{
    public static string SaveFolder { get; private set; }

    /// <summary>A new game on a new device.</summary>
    public static void Start()
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Restart();
    }

    /// <summary>The game started again on the same device: what it stored is still there.</summary>
    public static void Restart()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(SaveFolder);
        GameScenes.Register();
        SceneManager.LoadScene(GameScenes.First);
        EngineHost.Frame();
    }

    /// <summary>Changes scene the way the game does and waits until it is built.</summary>
    public static void ChangeScene(int sceneNumber)
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeNextSceneInt(sceneNumber);
        DependenciesContainer.Instance.SceneAsyncChanger.LoadSceneWithAll();
        string name = DependenciesContainer.Instance.SceneAsyncChanger.ChangeSceneScrptObject.name;
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == name && !LoadScreenActivator.Instance.IsLoading, 600))
            throw new TimeoutException("scene " + name + " did not load");
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
