using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the example does, in a fresh world with its own save folder, with the backend
/// stand-in running on this machine from its seed.
/// </summary>
public static class GameWorld
{
    private static readonly Lazy<bool> server = new Lazy<bool>(() =>
    {
        GameServer.Backend.Create("http://127.0.0.1:5080").StartAsync().Wait();
        return true;
    });

    public static string SaveFolder { get; private set; }

    /// <summary>A new game on a new device, from the first scene or, as a play-test, from another.</summary>
    public static void Start(string firstScene = GameScenes.First)
    {
        _ = server.Value;
        GameServer.Backend.Reset();
        SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Restart(firstScene);
    }

    /// <summary>The game started again on the same device: what it stored is still there.</summary>
    public static void Restart(string firstScene = GameScenes.First)
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(SaveFolder);
        GameScenes.Register();
        SceneManager.LoadScene(firstScene);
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

    /// <summary>Logs in on the log-in screen as a player would.</summary>
    public static void TypeAndLogIn(string mail, string password)
    {
        Find<InputField>("MailAddress").text = mail;
        Find<InputField>("Password").text = password;
        UIInput.Click(GameObject.Find("LogIn"));
    }

    /// <summary>Logs in as the play-test user and waits until the overworld is built and the profile is in.</summary>
    public static void LogIn()
    {
        TypeAndLogIn("playtester2", "playtest");
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OverWorld" && DependenciesContainer.Instance.User.Ready && !LoadScreenActivator.Instance.IsLoading, 600))
            throw new TimeoutException("log-in did not reach the overworld");
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
