// Stand-in for UnityEngine.Networking.NetworkLobbyManager and NetworkLobbyPlayer (UNet HLAPI), written for this
// project. In the lobby scene each connection gets a lobby player (kept across scene loads); when every lobby player
// is ready and there are at least minPlayers, OnLobbyServerPlayersReady runs (by default: ServerChangeScene(playScene)).
// In any other scene a connection that gets ready has its lobby player replaced by a game player.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkLobbyManager : NetworkManager
    {
        public string lobbyScene = "";
        public string playScene = "";
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        public int minPlayers = 1;

        private bool InLobby => SceneManager.GetActiveScene().name == lobbyScene;

        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (!InLobby) return;
            GameObject lobbyPlayer = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
            if (lobbyPlayer == null) lobbyPlayer = Instantiate(lobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(lobbyPlayer);
            // the first free slot, as the lobby numbers its players
            var taken = NetworkServer.connections.Where(c => c.player != null && c.player.GetComponent<NetworkLobbyPlayer>() != null)
                .Select(c => c.player.GetComponent<NetworkLobbyPlayer>().slot).ToList();
            byte slot = 0;
            while (taken.Contains(slot)) slot++;
            lobbyPlayer.GetComponent<NetworkLobbyPlayer>().slot = slot;
            NetworkServer.AddPlayerForConnection(conn, lobbyPlayer, playerControllerId);
        }

        public override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
            if (InLobby || conn.player == null) return;
            NetworkLobbyPlayer lobbyPlayer = conn.player.GetComponent<NetworkLobbyPlayer>();
            if (lobbyPlayer == null) return;
            GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, conn.playerControllerId);
            if (gamePlayer == null) gamePlayer = InstantiateAtStart(gamePlayerPrefab);
            if (!OnLobbyServerSceneLoadedForPlayer(lobbyPlayer.gameObject, gamePlayer)) return;
            NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, conn.playerControllerId);
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);
            OnLobbyServerDisconnect(conn);
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            OnLobbyClientDisconnect(conn);
            base.OnClientDisconnect(conn);
        }

        internal void CheckReadyToBegin()
        {
            var lobbyPlayers = NetworkServer.connections.Where(c => c.player != null)
                .Select(c => c.player.GetComponent<NetworkLobbyPlayer>()).Where(p => p != null).ToList();
            if (lobbyPlayers.Count >= minPlayers && lobbyPlayers.All(p => p.readyToBegin)) OnLobbyServerPlayersReady();
        }

        /// <summary>Returns the lobby player for the connection; null makes the manager use lobbyPlayerPrefab.</summary>
        public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) => null;
        /// <summary>Returns the game player for the connection; null makes the manager use gamePlayerPrefab.</summary>
        public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) => null;
        /// <summary>False keeps the lobby player as the connection's player.</summary>
        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) => true;
        public virtual void OnLobbyServerPlayersReady() => ServerChangeScene(playScene);
        public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }
        public virtual void OnLobbyClientDisconnect(NetworkConnection conn) { }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool readyToBegin { get; set; }
        public byte slot { get; set; }

        /// <summary>Tells the server this lobby player is ready. When this process hosts, the server marks it and
        /// checks whether the lobby can begin; a remote host has no program behind it.</summary>
        public void SendReadyToBeginMessage()
        {
            if (!NetworkServer.active) return;
            readyToBegin = true;
            if (NetworkManager.singleton is NetworkLobbyManager lobby) lobby.CheckReadyToBegin();
        }
    }
}
