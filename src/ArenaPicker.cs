using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the lobby scene after the network server shuts down, and ignores repeated picks.
/// </summary>
public class ArenaPicker : MonoBehaviour
{
    [SerializeField] private OverWorldNetworkManager networkManager;
    [SerializeField] private GameController gameController;
    private bool isLoading;

    [SerializeField]
    private string lobbySceneName = "ArenaLobby";

    private void Awake()
    {
        isLoading = false;
    }

    public void PickArena(Arena arena)
    {
        // isLoading is never cleared, so only the first pick takes effect.
        if (isLoading)
        {
            return;
        }

        gameController.SetCurrentArena(arena);

        isLoading = true;
        NetworkServer.Shutdown();
        StartCoroutine(LoadSceneRoutine());
    }

    IEnumerator LoadSceneRoutine()
    {
        // wait untill the nework server is shutdown before loading the next scene
        while (NetworkServer.active)
        {
            yield return null;
        }

        // load the scene
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(lobbySceneName);

        // AsyncOperation returns a value between 0 and 1 inclusive
        // when not done.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
