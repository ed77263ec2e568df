// The host's side of the UNet stand-in (UnityEngine.Networking), written for this project: the other player is a
// connection with no program behind it, which the host adds, drops, or lets host a matchmaker match.
using System;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>The other player connects to this process's server (after StartHost): the manager's
        /// OnServerConnect runs, then the peer gets ready and asks for its player as a remote client would,
        /// so in a lobby it gets its lobby player. Returns the peer's connection.</summary>
        public static NetworkConnection AddPeer()
        {
            if (!NetworkServer.active) throw new InvalidOperationException("A peer can only join a running server.");
            NetworkConnection peer = NetworkServer.Connect(false);
            NetworkServer.ReceiveReady(peer);
            NetworkServer.ReceiveAddPlayer(peer, 0);
            return peer;
        }

        /// <summary>The other player drops. A peer of this process's server: the manager's OnServerDisconnect
        /// runs. This process's client connection to a remote host: its OnClientDisconnect runs.</summary>
        public static void DisconnectPeer(NetworkConnection peer)
        {
            NetworkManager manager = NetworkManager.singleton;
            if (NetworkServer.connections.Contains(peer) && peer != NetworkServer.localConnection)
            {
                NetworkServer.Disconnect(peer);
            }
            else if (manager != null && manager.client != null && manager.client.connection == peer)
            {
                manager.client.isConnected = false;
                manager.OnClientDisconnect(peer);
            }
        }

        /// <summary>The other player hosts a matchmaker match, which this process may list and join.</summary>
        public static MatchInfo PeerCreatesMatch(string matchName, uint matchSize) => NetworkMatch.Create(matchName, matchSize);

        private static void ResetNetwork()
        {
            NetworkServer.Clear();
            NetworkManager.Clear();
            NetworkMatch.Clear();
        }
    }
}
