/*
 * Runs network matchmaking for the selected arena. Start fetches the arena, then asks the data
 * server to find, create or join a match. A new match is hosted as a UNET match and then opened on
 * the data server. An existing match is listed by its id, joined, and polled by
 * CheckClientMatchRoutine. Failures go through ReStartMatchMaking: a counted stop kills the
 * data-server and UNET matches, then restarts or shows the retry popup. The state enum, the held
 * match objects and the two check flags are shared by these callbacks and coroutines, which run on
 * the main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

/// <summary>
/// Handles all network matchmaking
/// </summary>
public class ArenaLobbyController : MonoBehaviour
{
    #region serialize fields
    /// <summary>
    /// Seconds StopMatchCounted waits after the check routine has ended and before the match is
    /// torn down.
    /// </summary>
    [SerializeField] private float pollMatchesInterval = 2.5f;
    /// <summary>
    /// Number of stop-and-restart cycles allowed before the retry popup is shown; copied into
    /// matchRetries on Awake and again when the popup is shown.
    /// </summary>
    [SerializeField] private int matchRetryCount = 20;
    /// <summary>
    /// Carries all UNET calls; its events are subscribed in Awake and unsubscribed in OnDisable.
    /// </summary>
    [SerializeField] private CustomNetworkManager networkManager = null;
    [SerializeField] private StatusUI statusUI = null;
    [SerializeField] private PlaytestControllerLobby playtestControllerLobby = null;
    /// <summary>
    /// Seconds between listings in CheckClientMatchRoutine; the first listing also comes only after
    /// one interval.
    /// </summary>
    [SerializeField] private float checkMatchInterval = 3f;
    [SerializeField] private CustomNetworkManager networkManagerPrefab = null;
    /// <summary>
    /// Seconds after Start before CountdownMatchmakingRoutine decides whether to show the retry
    /// popup.
    /// </summary>
    [SerializeField] private float maxWaitTime = 60;
    #endregion
    
    #region private fields
    /// <summary>
    /// Set in Awake, then overwritten by GetArenaData with the id the data server returns.
    /// </summary>
    private int arenaId;
    private DependenciesContainer dependenciesContainer;
    private Coroutine checkMatchRoutine;
    /// <summary>
    /// True while CheckClientMatchRoutine runs; StopMatchCounted waits for it to fall before
    /// tearing anything down.
    /// </summary>
    private bool isCheckingMatch;
    /// <summary>
    /// Set to ask CheckClientMatchRoutine to exit; the routine clears it again when it exits, and
    /// StartCheckingMatch clears it before a new check.
    /// </summary>
    private bool stopCheckingMatch;
    /// <summary>
    /// Data-server match from JoinMatch, cleared by the stop routine; MatchId dereferences it, so
    /// reading MatchId while no match is held throws.
    /// </summary>
    private MatchDataModel matchDataModel;
    /// <summary>
    /// Set when a UNET match is hosted or joined; together with matchName it lets the stop routine
    /// drop that UNET match.
    /// </summary>
    private MatchInfo currentMatchInfo;
    private string matchName;
    /// <summary>
    /// Starts Offline, moves through Starting, host or client states, and stopping states; InMatch
    /// is set only by StopAllChecks.
    /// </summary>
    private MatchMakingState matchMakingState;
    /// <summary>
    /// Decremented once per counted stop; reaching zero shows the retry popup instead of
    /// restarting.
    /// </summary>
    private int matchRetries;
    #endregion

    #region public properties
    public int MatchId => matchDataModel.Id;
    #endregion
    
    #region main
    private void Awake()
    {
        // Retry budget is taken from the serialized value here and again when the retry popup shows.
        matchRetries = matchRetryCount;
        dependenciesContainer = DependenciesContainer.Instance;
        matchMakingState = MatchMakingState.Offline;

        arenaId = dependenciesContainer.SelectedArena.arenaId;
        
        // Subscribing here, before Start begins any network call, means no network event can be
        // missed.
        SunbsribeToNetworkManager();
    }

    private void OnEnable()
    {
        print("Enable ArenaLobby");
    }

    private void OnDisable()
    {
        print("Disable ArenaLobby");

        // Setting InMatch here also keeps CountdownMatchmakingRoutine from showing its popup if it
        // wakes later.
        StopAllChecks();
        UnSunbsribeToNetworkManager();
    }

    private void Start()
    {
        // The countdown runs alongside matchmaking, not after it, so it measures total time from
        // Start.
        StartCoroutine(CountdownMatchmakingRoutine());
        
        // Matchmaking begins only from the fetch's success callback; a failed fetch is just
        // logged.
        GetArenaData(StartMatchMaking);
    }
    
    IEnumerator CountdownMatchmakingRoutine(){
        yield return new WaitForSeconds(maxWaitTime);
        // Only InMatch suppresses the popup; ready states such as HostReady or ClientReady do not.
        if (matchMakingState == MatchMakingState.InMatch){
            yield break;
        }else{
            ShowRetryPopup("No other player is found");
        }
    }
    private void SunbsribeToNetworkManager()
    {
        // A dropped connection and a data-server failure both restart matchmaking; a match start
        // only flags the check routine to stop.
        networkManager.OnUnetClientDroppedConnection += HandleDisconnect;
        networkManager.OnDataserverFailure += ReStartMatchMaking;
        networkManager.OnMatchStart += StopCheckingMatch;
    }

    private void UnSunbsribeToNetworkManager()
    {
        networkManager.OnUnetClientDroppedConnection -= HandleDisconnect;
        networkManager.OnDataserverFailure -= ReStartMatchMaking;
        networkManager.OnMatchStart -= StopCheckingMatch;
    }

    private void StopAllChecks()
    {
        StopCheckingMatch(); 
        matchMakingState = MatchMakingState.InMatch;
    }
    #endregion
    
    #region fetch map
    /// <summary>
    /// Get the arena data
    /// </summary>
    /// <param name="successHandler">Callback for when the data fetching succeeds</param>
    private void GetArenaData(Action successHandler)
    {
        // Without a selected arena, the id comes from playtestControllerLobby.Init instead.
        if (dependenciesContainer.ArenaIsSet)
        {
            arenaId = dependenciesContainer.SelectedArena.arenaId;
            dependenciesContainer.ArenaDataService.ActiveArenaId = arenaId;
            print("Fetch arena is locally. Id: " + arenaId);
        }
        else
        {
            arenaId = playtestControllerLobby.Init();
            print("fetch arena from dataserver. Id: " + arenaId);
        }
        
        // The id in the fetched model replaces arenaId, so ActiveArenaId follows the data server's
        // answer rather than the requested id.
        dependenciesContainer.GetArena (arenaId, fetchedDataModel =>
        {
            print("Retrieved arena from dataserver");
            arenaId = fetchedDataModel.arenaId;
            dependenciesContainer.ArenaDataService.ActiveArenaId = arenaId;

            successHandler();
        }, _ =>
        {
            Debug.LogError("Failed fetching Arena from the data server");
        });
    }
    #endregion

    #region matchmaking
    private void StartMatchMaking()
    {
        print("Start MatchMaking");
        matchMakingState = MatchMakingState.Starting;
        // The network manager is put into matchmaking before the data-server join, so UNET calls
        // made from the join callbacks find it started.
        networkManager.StartMatchMaking(this);
        StartLobby();
    }

    private void ReStartMatchMaking()
    {
        print("Restart matchmaking");
        // The restart runs only if the counted stop calls its done handler; when retries run out,
        // the popup is shown instead.
        StopMatchMaking(() =>
        {
            StartMatchMaking();
        });
    }

    private void StopMatchMaking(Action doneHandler)
    {
        print("Stop matchmaking");

        // A stop requested during another stop returns without calling doneHandler, so that
        // restart is dropped and the running stop decides.
        if (matchMakingState.IsStopping())
        {
            print("Stopped matchmaking while already stopping");
            Debug.LogError("Stopped matchmaking while already stopping");
            return;
        }
        
        // ToStopState maps any host state to StoppingHost and everything else, including Offline
        // and Starting, to StoppingClient; the stop routine reads IsHost from this.
        matchMakingState = matchMakingState.ToStopState();
        print("New matchmaking state is: " + matchMakingState.ToString());
        StartCoroutine(StopMatchCounted(doneHandler));
    }

    private IEnumerator StopMatchCounted(Action doneHandler)
    {
        // The check routine only exits after its current listing returns, so this wait can last up
        // to one interval plus one request.
        StopCheckingMatch();

        while (isCheckingMatch) {yield return null; }
        
        print("Start the stopCounted routine. The counter is: " + matchRetries);
        
        yield return new WaitForSeconds (pollMatchesInterval);
        // The teardown gets a no-op handler; doneHandler is kept back until the retry count has
        // been checked.
        yield return StartCoroutine(StopMatchMakingRoutine(() => {}));

        // With matchRetryCount 20, the 20th stop shows the popup instead of restarting.
        matchRetries--;
        if (matchRetries <= 0)
        {
            print("Done trying. The counter is: " + matchRetries);
            // The stop is over, so the popup's retry starts a fresh budget.
            matchRetries = matchRetryCount;
            // Offline is not a stopping state, so a later stop is accepted again.
            matchMakingState = MatchMakingState.Offline;
            ShowRetryPopup("No match found");
        }
        else
        {
            print("Enough tries left. The counter is: " + matchRetries);
            doneHandler();
        }
    }

    private IEnumerator StopMatchMakingRoutine(Action doneHandler)
    {
        print("Start the stop matchmaking routine");
        // Both callbacks clear the model and release the wait, so a failed kill does not stall the
        // stop.
        if (matchDataModel != null)
        {
            print("The match datamodel is present. Start killing it");
            
            // Wait for dataserver to execute kill
            bool waitForDataServerMatch = true;
            dependenciesContainer.MatchDataService.KillMatch(matchDataModel.Id, () =>
            {
                print("The datamodel is killed successfully");

                waitForDataServerMatch = false;
                matchDataModel = null;
            }, message =>
            {
                print("The datamodel is not killed. Message: " + message);
                Debug.LogError("Failed killing dataServer match");

                waitForDataServerMatch = false;
                matchDataModel = null;
            });

            // Polls once per frame until one of the two callbacks has run.
            while(waitForDataServerMatch){ yield return null; }
            print("Finished the killing dataModel process");
        } 
        
        // Without a match name no UNET match was ever hosted or searched for, so there is nothing
        // to drop.
        if (currentMatchInfo != null && matchName != null)
        {
            print("Matchinfo and name exist, so kill the UNET match");
            bool waitForUnetMatch = true;
            // Whether this side hosted is read from the stopping state set just before.
            networkManager.DropMatch(matchMakingState.IsHost(), currentMatchInfo, matchName, () =>
                {
                    print("Succeeded killing the UNET match");
                
                    waitForUnetMatch = false;
                    currentMatchInfo = null;
                },
                message =>
                {
                    print("Failed killing the UNET match. Message: " + message);
                    Debug.LogError("Failed killing Unet match");
                    
                    waitForUnetMatch = false;
                    currentMatchInfo = null;
                });

            while(waitForUnetMatch){ yield return null; }
            print("Finished the killing UNET match process");
        }

        // All three are cleared even when neither branch ran, so the next start begins without
        // stale match data.
        currentMatchInfo = null;
        matchDataModel = null;
        matchName = null;
        
        print("Stop the matchmaking process");
        // The manager is stopped before doneHandler runs, so a restart calls StartMatchMaking on a
        // stopped manager.
        networkManager.StopMatchMaking();
        doneHandler();
        print("Finished the stopping matchmaking routine");
    }
    #endregion
    
    #region lobby
    private void StartLobby()
    {
        statusUI.SetConnectingText();

        print("Find, create or join Dataserver match");
        // The data server decides whether this player creates a match or joins one; the success
        // handler reads that from the match state.
        dependenciesContainer.MatchDataService.JoinMatch(arenaId, OnDataServerMatchJoinSuccess, OnDataServerMatchJoinFailure);
    }

    private void OnDataServerMatchJoinSuccess(MatchDataModel dataModel)
    {
        // The data-server id, as text, is the UNET match name: HostLobby creates the match under
        // it, and FindMatches and JoinLobby look it up by it.
        matchName = dataModel.Id.ToString();
        matchDataModel = dataModel;
        print("Retrieved match from dataserver with name: " + matchName);
        
        statusUI.SetLookingText();

        dependenciesContainer.MatchDataService.ActiveMatchId = dataModel.Id;
        // A New match makes this player the host; any other state makes it a client.
        if (dataModel.State == MatchDataModel.MatchState.New)
        {
            print("Match is new");
            matchMakingState = MatchMakingState.StartingHost;
            HostUnetMatch(dataModel);
        }
        else
        {
            print("Match is existing");
            matchMakingState = MatchMakingState.StartingClient;
            FindUnetMatch(dataModel);
        }
    }

    /// <summary>
    /// Match creation has failed in the data server
    /// </summary>
    private void OnDataServerMatchJoinFailure(string message)
    {
        print("Failed creating, finding or joining a dataserver match");
        
        // The failure message only reaches the log line above, not the popup.
        ShowRetryPopup("A network error occurred.");
    }

    private void HandleDisconnect(NetworkConnection conn)
    {
        // Both branches end with currentMatchInfo cleared, so the restart's stop skips DropMatch
        // and only kills the data-server match.
        if (!networkManager.IsClientConnected())
        {
            print("Network is not active");
            currentMatchInfo = null;
        }
        else
        {
            print("Network is still active");
        }
        
        currentMatchInfo = null;
        ReStartMatchMaking();
    }
    #endregion

    #region host flow

    private void HostUnetMatch(MatchDataModel dataModel)
    {
        print("Start hosting a UNET match");
        
        // The player limit comes from ServerAPI and is cast to uint for HostLobby.
        networkManager.HostLobby(dataModel.Id.ToString(), (uint)dependenciesContainer.ServerAPI.NrOfMaxPlayers, matchInfo =>
        {
            OnUnetMatchHostSuccess(dataModel, matchInfo);
        }, OnUnetMatchHostFailure);
    }

    private void OnUnetMatchHostSuccess(MatchDataModel dataModel, MatchInfo matchInfo)
    {
        print("Succeeded hosting a UNET match.");
        
        currentMatchInfo = matchInfo;
        // The data-server match is opened only once a UNET match under its id exists.
        dependenciesContainer.MatchDataService.OpenMatch(dataModel.Id, OnDataServerMatchOpenSuccess, OnDataServerMatchOpenFailure);
    }

    private void OnDataServerMatchOpenSuccess(MatchDataModel dataModel)
    {
        // The host stops here; in this class only the client side starts CheckClientMatchRoutine.
        matchMakingState = MatchMakingState.HostReady;
        print($"Match is correctly opened");
    }

    private void OnDataServerMatchOpenFailure(string message)
    {
        print("Failed opening the match. Message: " + message);
        ShowRetryPopup("Failed creating a match");
    }

    private void OnUnetMatchHostFailure(string message)
    {        
        print("Failed hosting UNET match");
        ShowRetryPopup("Failed setting up a match.");
    }
    #endregion

    #region client flow

    private void FindUnetMatch(MatchDataModel dataModel)
    {
        print("Start finding a UNET match");
        
        networkManager.FindMatches(dataModel.Id.ToString(), (matches, extendedInfo) =>
        {
            FindClientMatchSuccess(dataModel, matches, extendedInfo);
        }, FindClientMatchFailure);
    }

    private void FindClientMatchSuccess(MatchDataModel dataModel, List<MatchInfoSnapshot> matches, string extendedIndo)
    {
        print("Found UNET matches");
        
        // An empty or null listing counts as a failed try and goes through the counted restart.
        if (matches == null || matches.Count == 0)
        {
            print("Returned matches are empty");
            ReStartMatchMaking();
            return;
        }

        // Extra matches are only logged; the first one is used.
        if (matches.Count > 1)
        {
            print("UNET returned multiple matches with the same name/id");
            Debug.LogError($"Redundant matches found");
        }
        
        var targetMatch = matches[0];

        // The match must hold just its host; a listing with currentSize 2 shows the popup instead
        // of joining.
        if (targetMatch.currentSize != 1)
        {
            print("Current size of found match is not 1: " + targetMatch.currentSize);
            Debug.LogError("Current size of found match is not 1: " + targetMatch.currentSize);
            ShowRetryPopup("Failed creating a match");
            return;
        }

        print("Start joining a UNET match");
        networkManager.JoinLobby(dataModel.Id.ToString(), matchInfo =>
        {
            OnUnetMatchJoinSuccess(dataModel, matchInfo);
        }, (message, matchInfo) =>
        {
            OnUnetMatchJoinFailure(message, matchInfo, dataModel);
        });
    }

    /// <summary>
    /// A failed listing restarts matchmaking, as an empty one does.
    /// </summary>
    private void FindClientMatchFailure(string message)
    {
        print("Failed finding UNET matches");
        ReStartMatchMaking();
    }
    
    private void OnUnetMatchJoinSuccess(MatchDataModel dataModel, MatchInfo matchInfo)
    {
        print("Succeeded joining a UNET match");

        currentMatchInfo = matchInfo;

        // ClientReady is set before checking starts, so IsHost stays false if the check routine
        // triggers a stop.
        matchMakingState = MatchMakingState.ClientReady;
        StartCheckingMatch();
    }

    private void OnUnetMatchJoinFailure(string message, MatchInfoSnapshot matchInfo, MatchDataModel dataModel)
    {
        print("Failed joining a UNET match");
        ReStartMatchMaking();
    }
    
    private void ClearMatch(){
        matchDataModel = null;
    }

    private void OnDataServerKillMatchSuccess()
    {
        ClearMatch();
        StartLobby();
    }

    private void OnDataServerKillMatchFailure(string message)
    {
        // Accept restarts matchmaking and cancel leaves the lobby; without a popup the error is
        // only logged.
        if (PopUpHandler.Instance.canSpawnPopUp)
        {
            PopUpHandler.Instance.Accept(ReStartMatchMaking, ReturnFromLobby, true, "Error!", "Failed creating a match: " + message);
        } else {
            Debug.LogError("Failed to create the match. Message: " + message);
        }
    }

    private void OnUnetMatchFindFailure(string message, MatchDataModel dataModel)
    {
    }

    private void ReturnFromLobby()
    {
        // The next scene is chosen before LoadSceneWithAll, which loads it.
        dependenciesContainer.SceneAsyncChanger.ChangeNextSceneInt(5);
        dependenciesContainer.SceneAsyncChanger.LoadSceneWithAll();
    }

    private void OnJoinMatchFailure(string message)
    {
        if (PopUpHandler.Instance.canSpawnPopUp){

            ArenaLobbyAudioController audioController = LobbyDependencyContainer.Instance.AudioController;

            Action acceptHandle = () =>
            {
                audioController.AcceptError();
                StartLobby();  
            };

            Action cancelHandle = () =>
            {
                audioController.CancelError();
                dependenciesContainer.SceneAsyncChanger.LoadSceneWithAll();
            };

            audioController.OpenNetworkErrorPopup();
            // Accept plays the accept sound and starts the lobby again; cancel plays the cancel
            // sound and loads the scene.
            PopUpHandler.Instance.Accept(acceptHandle, cancelHandle, true, "Error!", "Failed to join a match: " + message);

            dependenciesContainer.SceneAsyncChanger.ChangeNextSceneInt(5);            
            PopUpHandler.Instance.Accept(StartLobby, dependenciesContainer.SceneAsyncChanger.LoadSceneWithAll, true, "Error!", "Failed to join a match: " + message);
        }
    }
    #endregion
    
    #region check connections and match validity
    private void StopCheckingMatch()
    {
        // Only sets the flag; CheckClientMatchRoutine reads it after each listing.
        stopCheckingMatch = true;
    }
    
    private void StartCheckingMatch()
    {
        // A stop asked for while no check ran must not end this new check.
        stopCheckingMatch = false;
        StartCoroutine(CheckClientMatchRoutine());
    }

    private IEnumerator CheckClientMatchRoutine()
    {
        print("Start checking match routine");
        isCheckingMatch = true;
        var waitForInterval = new WaitForSeconds(checkMatchInterval);

        var matchOk = true;
        var waitForRequest = false;
        while (true)
        {
            // With checkMatchInterval 3, listings run about every 3 seconds plus the request time.
            yield return waitForInterval;
            waitForRequest = true;

            print("List matches to check");
            networkManager.FindMatches(matchName, (matches, extInfo) =>
            {
                print("List matches to check succeeded");

                // A result that arrives after a stop request is ignored, so it cannot start a
                // second restart.
                if (stopCheckingMatch)
                {
                    waitForRequest = false;
                    return;
                }
                
                // Once connected, listing by name returns the one match, holding both players;
                // anything else restarts matchmaking.
                if (matches == null || matches.Count != 1 || matches[0].currentSize != 2)
                {
                    print("The matches are wrong. Count : " + (matches == null ? "Empty" : matches.Count.ToString()));
                    // The restart's counted stop waits on isCheckingMatch, which falls once this
                    // loop sees matchOk false and exits.
                    ReStartMatchMaking();
                    matchOk = false;
                }
                else
                {   
                    if (stopCheckingMatch)
                    {
                        waitForRequest = false;
                        return;
                    }

                    print("The matches seem correct");
                }

                waitForRequest = false;
            }, (message) =>
            {
                // A failed listing ends the checks without restarting matchmaking.
                waitForRequest = false;
                matchOk = false;
            });
            
            while (waitForRequest){ yield return null; }
            
            if (!matchOk || stopCheckingMatch)
            {
                // The flag is cleared on exit so it cannot end a later check.
                stopCheckingMatch = false;
                break;
            }
        }
        
        // Clearing this releases StopMatchCounted, which is waiting on it.
        isCheckingMatch = false;
    }
    #endregion

    #region popups
    /// <summary>
    /// Leave the current match
    /// </summary>
    /// <param name="OnReadyToLeave">Callback for when the matchmaking is fully stopped</param>
    public void LeaveMatch(Action OnReadyToLeave){
        StopCheckingMatch();
        // Leaving is no retry: it stops as host or client by the present state and runs the
        // uncounted stop, so OnReadyToLeave is called even with one retry left or a stop running.
        matchMakingState = matchMakingState.ToStopState();
        // Teardown gets OnReadyToLeave as its done handler, so the caller runs once both matches
        // are dropped.
        StartCoroutine(StopMatchMakingRoutine(OnReadyToLeave));
    }

    private void ShowRetryPopup(string title)
    {
        // The title only reaches the log when no popup can spawn; the popup text is fixed, accept
        // restarts matchmaking and cancel calls ReturnFromLobby.
        PopUpHandler popUpHandler = PopUpHandler.Instance;
        if (popUpHandler.canSpawnPopUp){
            PopUpHandler.Instance.Accept(ReStartMatchMaking, ReturnFromLobby, true, "Error!", "Do you want to try it again or return to the Overworld?");
        }
        else
        {
            Debug.LogError("Failed creating a popup. Message: " + title);
        }
    }
    #endregion

    private void OnDestroy()
    {

    }

    public void ForceClose(){
        // Only the network manager is force-stopped here; no stop routine runs and no data-server
        // match is killed.
        networkManager.ForceStop();
    }
}
