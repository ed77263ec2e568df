// Stand-in for UnityEngine.Networking.NetworkIdentity (UNet HLAPI), written for this project: the network state of
// an object (netId, owner, player, authority) and the connections observing it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        internal readonly HashSet<NetworkConnection> observers = new HashSet<NetworkConnection>();
        /// <summary>Spawned because it was in the scene when the server started or loaded it.</summary>
        internal bool sceneObject;

        public NetworkInstanceId netId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool hasAuthority { get; internal set; }
        /// <summary>The connection that owns the object: the player's, for a player or an object spawned with its authority.</summary>
        public NetworkConnection connectionToClient { get; internal set; }

        internal NetworkBehaviour[] Behaviours => GetComponents<NetworkBehaviour>();

        /// <summary>Asks the scripts for the observers; when none answers, every ready connection observes the
        /// object (on initialize). The host's client shows or hides the object as it enters or leaves the set.</summary>
        public void RebuildObservers(bool initialize)
        {
            if (!isServer) return;
            var rebuilt = new HashSet<NetworkConnection>();
            bool custom = false;
            foreach (var behaviour in Behaviours) custom |= behaviour.OnRebuildObservers(rebuilt, initialize);
            if (!custom)
            {
                if (!initialize) return;
                rebuilt.UnionWith(NetworkServer.connections);
            }
            rebuilt.RemoveWhere(c => c == null || !c.isReady);
            bool wasSeen = NetworkServer.SeenLocally(this);
            observers.Clear();
            observers.UnionWith(rebuilt);
            bool seen = NetworkServer.SeenLocally(this);
            if (NetworkClient.active && (initialize || seen != wasSeen)) SetLocalVisibility(seen);
        }

        internal void AddObserver(NetworkConnection conn)
        {
            if (observers.Add(conn) && conn == NetworkServer.localConnection && NetworkClient.active) SetLocalVisibility(true);
        }

        private void SetLocalVisibility(bool visible)
        {
            foreach (var behaviour in Behaviours) NetworkServer.Call(() => behaviour.OnSetLocalVisibility(visible));
        }

        internal void ResetState()
        {
            netId = default;
            isServer = isLocalPlayer = hasAuthority = false;
            connectionToClient = null;
            observers.Clear();
        }

        private void OnDestroy() => NetworkServer.Forget(this);
    }
}
