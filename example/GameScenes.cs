/*
 * Registers each scene name with the static method that builds that scene, and names the log-in
 * scene as the one to load first.
 */
using UnityEngine;

/// <summary>
/// The scenes the game loads by name, each with its builder.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// This must equal one of the names registered below; here it is the LogIn key.
    /// </summary>
    public const string First = "LogIn";

    /// <summary>
    /// MainScene's key matches the playScene that MainScene.NetworkManager sets.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("LogIn", LogInScene.Build);
        EngineHost.RegisterScene("OverWorld", OverWorldScene.Build);
        EngineHost.RegisterScene("ArenaLobby", ArenaLobbyScene.Build);
        EngineHost.RegisterScene("MapEditor", MapEditorScene.Build);
        EngineHost.RegisterScene("MainScene", MainScene.Build);
        EngineHost.RegisterScene("MatchEnd", MatchEndScene.Build);
        EngineHost.RegisterScene("Hangar", HangarScene.Build);
        EngineHost.RegisterScene("Store", StoreScene.Build);
    }
}
