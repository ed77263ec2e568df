using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The arena lobby: the lobby controller and its network manager (lobby players ready themselves;
/// each becomes the battle's player when MainScene loads), the status line, the exit button and the
/// lobby's sounds; played on its own, its play-test container logs in the mock user.
/// </summary>
public static class ArenaLobbyScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        OverWorldScene.PlaytestContainer(scene);
        scene.Object<EventSystem>("EventSystem");

        var status = scene.Object<StatusUI>("Status");
        SceneBuilder.Set(status, "statusText", scene.Object<TextMeshProUGUI>("StatusText", status.transform));
        SceneBuilder.Set(status, "connectingText", "Connecting");
        SceneBuilder.Set(status, "lookingText", "Looking for an opponent");
        SceneBuilder.Set(status, "creatingMatchText", "Creating the match");

        var manager = scene.Object<CustomNetworkManager>("NetworkManager");
        SceneBuilder.Set(manager, "statusUI", status);
        manager.minPlayers = 2;
        manager.lobbyPlayerPrefab = EngineHost.Asset(() => new GameObject("LobbyPlayer").AddComponent<LobbyPlayer>());
        manager.gamePlayerPrefab = MainScene.PlayerPrefab();

        var lobby = scene.Object<ArenaLobbyController>("ArenaLobby");
        SceneBuilder.Set(lobby, "networkManager", manager);
        SceneBuilder.Set(lobby, "statusUI", status);
        SceneBuilder.Set(lobby, "playtestControllerLobby", lobby.gameObject.AddComponent<PlaytestControllerLobby>());

        var exit = scene.Object<LobbyExit>("Exit");
        SceneBuilder.Set(exit, "controller", lobby);
        exit.gameObject.AddComponent<Button>().onClick.AddListener(exit.ExitLobby);

        var audio = scene.Object<ArenaLobbyAudioController>("LobbyAudio");
        foreach (string sound in new[] { "music", "openErrorPopup", "acceptError", "cancelError" })
            SceneBuilder.Set(audio, sound, scene.Object<StudioEventEmitter>(sound, audio.transform));
        SceneBuilder.Set(audio.gameObject.AddComponent<LobbyDependencyContainer>(), "audioController", audio);
        scene.Activate();
    }
}
