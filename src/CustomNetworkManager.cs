/*
 * Wraps the UNET lobby manager to host, find, join and tear down online matches through the
 * matchmaker, and to control when the server may change scenes. Every matchmaker call reports back
 * through caller-supplied success and failure callbacks instead of returning a value. Scene
 * changes pass through a one-shot gate: a caller sets allowSceneChange and then calls
 * ServerChangeScene, and LateUpdate closes the gate again each frame. The lobby scene name is
 * blanked while no client or server runs and restored from the value saved in Start when one
 * begins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

public class CustomNetworkManager : NetworkLobbyManager
{
    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one Instance returns.
    /// </summary>
    private static CustomNetworkManager instance;
    [SerializeField]
    private LobbyGUI lobbyGUI;
    private bool inMainScene;
    private ArenaLobbyController arenaLobbyController;
    private bool lockPlayerSpawning;
    [SerializeField]
    private StatusUI statusUI;
    private bool allowSceneChange;
    /// <summary>
    /// Copy of lobbyScene taken in Start, used to restore the name after the stop handlers blank
    /// it.
    /// </summary>
    private string originalLobbyScene;

    public event Action OnUnetClientDisconnect;
    public event Action OnUnetMatchReady;
    public event Action<NetworkConnection> OnUnetClientDroppedConnection;
    public event Action OnMatchStart;
    public event Action OnDataserverFailure;

    /// <summary>
    /// properties
    /// </summary>
    public static CustomNetworkManager Instance { get { return instance; } }
    public bool InMainScene { get { return inMainScene; } set { inMainScene = value; } }

    /// <summary>
    /// Main methods
    /// </summary>
    public CustomNetworkManager()
    {
        offlineScene = string.Empty;
        // Start saves this value as originalLobbyScene, and the start handlers write it back.
        lobbyScene = "ArenaLobby";
    }

    void Awake()
    {
        instance = this;
    }

    public void StartMatchMaking(ArenaLobbyController arenaLobbyController)
    {
        this.arenaLobbyController = arenaLobbyController;
        StartMatchMaker();
    }

    public void StopMatchMaking()
    {
        StopMatchMaker();
    }

    public bool IsInMainScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene"; } }

    #region // debug methods
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {

        }
    }

    public void ForceStop()
    {
        // Order matters: the client is stopped before the object is destroyed and global
        // networking is shut down.
        StopClient();
        Destroy(gameObject);
        NetworkManager.Shutdown();
        dontDestroyOnLoad = false;
    }
    #endregion

    #region // matchmaking

    /// <summary>
    /// A host removes every listed match with this name. A client only drops its own connection,
    /// identified by the match's networkId and nodeId.
    /// </summary>
    public void DropMatch(bool isHost, MatchInfo matchInfo, string matchName, Action successHandler, Action<string> failureHandler)
    {
        if(isHost)
        {
            KillMatch(matchName, successHandler, failureHandler);
        }
        else
        {
            matchMaker.DropConnection(matchInfo.networkId, matchInfo.nodeId, 0, (bool success, string extendedInfo) =>
            {
                if (success)
                {
                    successHandler();
                }
                else
                {
                    failureHandler("Failed droppinga match on the client. Info: " + extendedInfo);
                }
            });
        }
    }

    public void HostLobby(string matchName, uint matchSize, Action<MatchInfo> successHandler, Action<string> failureHandler)
    {
        this.matchName = matchName;
        // Starts the matchmaker on demand, so hosting works without an earlier StartMatchMaking
        // call.
        if (matchMaker == null)
        {
            StartMatchMaker();
        }
        matchMaker.CreateMatch(
            matchName,
            matchSize,
            true,
            "","","",
            0,
            0,
            (bool success, string extendedInfo, MatchInfo responseData) =>
            {
                // Runs the base lobby manager's match-created handling before the caller's
                // callback sees the result.
                OnMatchCreate(success, extendedInfo, responseData);
                if(success)
                {
                    successHandler(responseData);
                }
                else
                {
                    failureHandler("Failed hosting lobby on UNET");
                }
            });
    }

    public void FindMatches(string matchName, Action<List<MatchInfoSnapshot>, string> successHandler, Action<string> failureHandler)
    {
        if(matchMaker == null)
        {
            // With no matchmaker, neither handler is called, so the caller gets no reply at all.
            return;
        }
        matchMaker.ListMatches(0, 100, matchName, true, 0, 0, (bool success, string extendedInfo, List<MatchInfoSnapshot> matches) =>
        {
            if (success)
            {
                successHandler(matches, extendedInfo);
            }
            else
            {
                failureHandler("Failed listing matches with name " + matchName + ", and info: " + extendedInfo);
            }
        });
    }

    private void JoinLobby(MatchInfoSnapshot match, Action<MatchInfo> successHandler, Action<string> failureHandler)
    {
        // Joins with empty password and address strings. The base OnMatchJoined runs before the
        // caller's handler.
        matchMaker.JoinMatch(match.networkId, string.Empty, string.Empty, string.Empty,0,0, (bool success, string extendedInfo, MatchInfo matchInfo) =>
        {
            OnMatchJoined(success, extendedInfo, matchInfo);
            if(success)
            {
                successHandler(matchInfo);
            }
            else
            {
                failureHandler("Failed joining match on UNET");
            }
        });
    }

    /// <summary>
    /// Searches by name and joins only the first match in the returned list. The failure handler
    /// also receives that first snapshot, or null when the search returned none, so the caller can
    /// inspect or clean it up.
    /// </summary>
    public void JoinLobby(string matchName, Action<MatchInfo> successHandler, Action<string,MatchInfoSnapshot> failureHandler)
    {
        this.matchName = matchName;
        matchMaker.ListMatches(0, 100, matchName, true, 0, 0, (bool success, string extendedInfo, List<MatchInfoSnapshot> matches) =>
            {
                if(success && matches!=null && matches.Count > 0)
                {
                    // The inner callbacks capture matches, so a failed join still reports the same
                    // matches[0] that was tried.
                    JoinLobby(matches[0],(MatchInfo matchInfo) => 
                    {
                        successHandler(matchInfo);
                    }, (string message) => 
                    {
                        failureHandler(message, matches[0]);
                    });
                }
                else
                {
                    MatchInfoSnapshot firstMatch = matches!=null && matches.Count > 0 ? matches[0] : null;
                    failureHandler("Failed finding match on UNET wiith name: " + matchName, firstMatch);
            }
            });
    }

    /// <summary>
    /// Lists matches by name and destroys all of them. An empty result counts as success, because
    /// there is nothing left to remove.
    /// </summary>
    public void KillMatch(string matchName, Action successHandler, Action<string> failureHandler)
    {
        matchMaker.ListMatches(0, 100, matchName, true, 0, 0, (bool success, string extendedInfo, List<MatchInfoSnapshot> matches) =>
        {
            if(success)
            {
                if(matches != null && matches.Count > 0)
                {
                    DeleteMatches(matches, () =>
                    {
                        successHandler();
                    }, failureHandler);
                }
                else
                {
                    successHandler();
                }
            }
            else
            {
                failureHandler("Finding matches failed");
            }
        });
    }

    /// <summary>
    /// Fires every DestroyMatch request at once and counts replies. With 3 matches, matchCount goes
    /// 3→2→1→0, and success runs only on the last successful reply.
    /// </summary>
    private void DeleteMatches(List<MatchInfoSnapshot> matches, Action successHandler, Action<string> failureHandler)
    {
        int matchCount = matches.Count;
        bool hasFailed = false;
        for (int i = 0; i < matches.Count; i++)
        {
            matchMaker.DestroyMatch(matches[i].networkId, 0, (bool success, string info) =>
                {
                    if (success)
                    {
                        matchCount--;
                        if(matchCount == 0)
                        {
                            successHandler();
                        }
                    }
                    else
                    {
                        // hasFailed limits the failure report to one, however many destroys fail.
                        // A failed destroy never decrements matchCount, so success is not reported
                        // after any failure.
                        if(!hasFailed)
                        {
                            hasFailed = true;
                            failureHandler("Failed removing match: " + info);
                        }
                    }
                });
        }
    }
    #endregion

    public override void OnLobbyServerPlayersReady()
    {
        // try to start the match on the dataserver
        statusUI.SetCreatingMatchText();
        // The scene switch waits for the data server callback. On failure the error is logged and
        // the lobby is told, which starts matchmaking again.
        DependenciesContainer.Instance.MatchDataService.StartMatch(arenaLobbyController.MatchId, (MatchDataModel dataModel) =>
        {
            print("Match started on dataserver");
            allowSceneChange = true;
            // Clearing every subscriber means the disconnect that follows the scene switch does
            // not reach listeners from the lobby.
            OnUnetClientDisconnect = null;
            if(OnUnetMatchReady!=null)
            {
                OnUnetMatchReady();
            }
            // allowSceneChange was set just above, so the ServerChangeScene call below is let
            // through.
            OnMatchStart?.Invoke();
            ServerChangeScene("MainScene");
        },
        (string message) =>
        {
            Debug.LogError("Failed starting lobby on data server: " + message);
            OnDataserverFailure?.Invoke();
        });
        
    }

    public void StartMatch()
    {
        // The gate lets this one change through.
        allowSceneChange = true;
        ServerChangeScene(playScene);
    }

    /// <summary>
    /// No bounds check: an index outside startPositions throws.
    /// </summary>
    public Transform GetStartPosition(int index)
    {
        return startPositions[index];
    }
    
    #region // scene handling

    /// <summary>
    /// Hands the lobby player's PlayerMatchId to the spawned game player's ArmyStructure. Returning
    /// true lets the lobby manager go on replacing the lobby player with the game player.
    /// </summary>
    public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayerObject, GameObject gamePlayerObject)
    {
        LobbyPlayer lobbyPlayerData = lobbyPlayerObject.GetComponent<LobbyPlayer>();
        ArmyStructure armyStructure = gamePlayerObject.GetComponent<ArmyStructure>();
        armyStructure.Init(lobbyPlayerData.PlayerMatchId);
        return true;
    }

    /// <summary>
    /// Opens the gate and changes the scene straight away. This is the route other code uses to
    /// move the server between scenes.
    /// </summary>
    public void SceneNetworkChange(string sceneName)
    {
        allowSceneChange = true;
        ServerChangeScene(sceneName);
    }

    public void SceneNetworkChange(SceneAdapter scene)
    {
        SceneNetworkChange(scene.name);
    }

    /// <summary>
    /// Every scene change, including those the base lobby manager starts on its own, goes through
    /// this check. It is refused unless the gate was opened, and it closes the gate after one
    /// successful change.
    /// </summary>
    public override void ServerChangeScene(string sceneName)
    {
        if (allowSceneChange)
        {
            base.ServerChangeScene(sceneName);
            allowSceneChange = false;
        }
        else
        {
            print("Do not allow scene change to: " + sceneName);
        }
    }
    #endregion

    #region // handle lobby server start stop
    private void Start()
    {
        originalLobbyScene = lobbyScene;
    }

    public override void OnStartClient(NetworkClient lobbyClient)
    {
        // Restored before the base call so the base start logic sees the real lobby scene name.
        lobbyScene = originalLobbyScene;
        base.OnStartClient(lobbyClient);
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        // Blanked after the base stop logic has run, so that logic still sees the original name.
        lobbyScene = string.Empty;
    }

    public override void OnStartServer()
    {
        lobbyScene = originalLobbyScene;
        base.OnStartServer();
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        lobbyScene = string.Empty;
    }
    #endregion

    /// <summary>
    /// Resets the gate once per frame, so a flag left set by a refused or skipped change cannot
    /// allow a later one.
    /// </summary>
    private void LateUpdate()
    {
        allowSceneChange = false;
    }

    /// <summary>
    /// During a game, losing the connection ends the game with this side counted as the winner. In
    /// the lobby, subscribers are told which connection dropped instead. The general disconnect
    /// event fires in both cases.
    /// </summary>
    public override void OnLobbyClientDisconnect(NetworkConnection conn)
    {
        if(IsInMainScene)
        {
            LeaveGameScene(true);
        }
        else
        {
            OnUnetClientDroppedConnection?.Invoke(conn);
        }
        if (OnUnetClientDisconnect != null)
        {
            OnUnetClientDisconnect();
        }
    }

    /// <summary>
    /// Same branching as the client side, but without raising OnUnetClientDisconnect.
    /// </summary>
    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
        if (IsInMainScene)
        {
            LeaveGameScene(true);
        }
        else
        {
            OnUnetClientDroppedConnection?.Invoke(conn);
        }
    }

    /// <summary>
    /// Prefers the game mode manager's exit flow. When no main-game container or manager exists, it
    /// switches to the victory scene through SceneNetworkChange, which opens the gate itself.
    /// </summary>
    private void LeaveGameScene(bool isWinner)
    {
        GameModeManager gameModeManager = DependenciesContainerMainGame.Instance != null ? DependenciesContainerMainGame.Instance.GameModeManager : null;
        if (gameModeManager != null)
        {
            gameModeManager.ExitGame(isWinner);
        }
        else
        {
            SceneNetworkChange("VictoryDesertScreen");
        }
    }
}
