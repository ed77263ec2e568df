// Stand-in for UnityEngine.Networking.NetworkManager and NetworkStartPosition (UNet HLAPI), written for this project.
// One process: StartHost makes this process the server and its own client; StartClient connects to a host that has
// no program behind it. ServerChangeScene loads the scene through SceneManager, then the connections get ready again.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        private static readonly List<Transform> startPositionList = new List<Transform>();
        private static int startPositionIndex;

        public static NetworkManager singleton;

        public bool dontDestroyOnLoad = true;
        /// <summary>Kept for the scripts that set it; an empty offline scene means no scene is loaded on stop.</summary>
        public string offlineScene = "";
        public GameObject playerPrefab;
        public string matchName = "default";
        public uint matchSize = 4;
        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public NetworkClient client;

        /// <summary>The registered start positions, shared by every manager.</summary>
        public List<Transform> startPositions => startPositionList;

        public static void RegisterStartPosition(Transform start) => startPositionList.Add(start);
        public static void UnRegisterStartPosition(Transform start) => startPositionList.Remove(start);

        /// <summary>The start positions in turn; null when none is registered.</summary>
        public Transform GetStartPosition()
        {
            if (startPositionList.Count == 0) return null;
            return startPositionList[startPositionIndex++ % startPositionList.Count];
        }

        #region Start and stop

        public bool StartServer()
        {
            if (NetworkServer.active) return false;
            BecomeSingleton();
            NetworkServer.Listen();
            OnStartServer();
            NetworkServer.SpawnObjects();
            return true;
        }

        /// <summary>Starts the server and connects this process's own client to it.</summary>
        public NetworkClient StartHost()
        {
            if (!StartServer()) return null;
            return Connect(NetworkServer.Connect(true));
        }

        public NetworkClient StartHost(MatchInfo info)
        {
            matchInfo = info;
            return StartHost();
        }

        /// <summary>Connects to a remote host; there is no program behind it.</summary>
        public NetworkClient StartClient()
        {
            BecomeSingleton();
            return Connect(new NetworkConnection(0));
        }

        public NetworkClient StartClient(MatchInfo info)
        {
            matchInfo = info;
            return StartClient();
        }

        private NetworkClient Connect(NetworkConnection conn)
        {
            client = new NetworkClient(conn);
            NetworkClient.active = true;
            OnStartClient(client);
            OnClientConnect(conn);
            return client;
        }

        private void BecomeSingleton()
        {
            singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        public void StopHost()
        {
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
        }

        public void StopClient()
        {
            if (client == null) return;
            OnStopClient();
            client.isConnected = false;
            if (client.connection == NetworkServer.localConnection) NetworkServer.DropLocal();
            client = null;
            NetworkClient.active = false;
        }

        public bool IsClientConnected() => client != null && client.isConnected;

        /// <summary>Stops what runs (server, client), forgets the start positions and the singleton.</summary>
        public static void Shutdown()
        {
            if (!ReferenceEquals(singleton, null)) singleton.StopHost();
            startPositionList.Clear();
            startPositionIndex = 0;
            singleton = null;
        }

        internal static void Clear()
        {
            singleton = null;
            startPositionList.Clear();
            startPositionIndex = 0;
            NetworkClient.active = false;
        }

        public void StartMatchMaker() => matchMaker = gameObject.AddComponent<NetworkMatch>();

        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
        }

        #endregion

        #region Scenes

        /// <summary>Loads the scene on the server and its clients. Once it is loaded its networked objects are
        /// spawned, and the host's client, then each peer, tell the server they are ready.</summary>
        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            NetworkServer.SetAllClientsNotReady();
            SceneManager.LoadSceneAsync(newSceneName).completed += _ => NetworkServer.Call(FinishSceneChange);
        }

        private void FinishSceneChange()
        {
            if (!NetworkServer.active) return;
            NetworkServer.SpawnObjects();
            if (client != null && client.connection == NetworkServer.localConnection) ClientScene.Ready(client.connection);
            foreach (var peer in NetworkServer.connections.Where(c => c != NetworkServer.localConnection).ToArray())
                NetworkServer.ReceiveReady(peer);
        }

        #endregion

        #region Callbacks

        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn) => NetworkServer.DestroyPlayersForConnection(conn);

        public virtual void OnServerReady(NetworkConnection conn) => NetworkServer.SetClientReady(conn);

        /// <summary>Spawns the player prefab for the connection, at the next start position if there is one.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            NetworkServer.AddPlayerForConnection(conn, InstantiateAtStart(playerPrefab), playerControllerId);
        }

        internal GameObject InstantiateAtStart(GameObject prefab)
        {
            Transform start = GetStartPosition();
            return start != null ? Instantiate(prefab, start.position, start.rotation) : Instantiate(prefab, Vector3.zero, Quaternion.identity);
        }

        /// <summary>The client tells the server it is ready and asks for its player.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            ClientScene.AddPlayer(conn, 0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn) => StopClient();

        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartHost(matchInfo);
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartClient(matchInfo);
        }

        #endregion
    }

    /// <summary>Registers its transform as a start position while it exists.</summary>
    public class NetworkStartPosition : MonoBehaviour
    {
        private void Awake() => NetworkManager.RegisterStartPosition(transform);
        private void OnDestroy() => NetworkManager.UnRegisterStartPosition(transform);
    }
}
