// Stand-in for UnityEngine.Networking.NetworkServer (UNet HLAPI), written for this project: one process, no
// transport. It keeps the connections and the spawned objects by netId; spawning runs OnStartServer, and on the
// host's client OnStartClient, OnStartAuthority and OnStartLocalPlayer, as a host does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        /// <summary>The host's own client's connection, null when the server has no local client.</summary>
        internal static NetworkConnection localConnection;
        private static readonly Dictionary<uint, NetworkIdentity> objects = new Dictionary<uint, NetworkIdentity>();
        private static uint lastNetId;
        private static int lastPeerId;

        public static bool active { get; private set; }

        internal static void Listen()
        {
            active = true;
            lastPeerId = 0;
        }

        /// <summary>Stops the server: objects it spawned at run time are destroyed, scene objects lose their network state.</summary>
        public static void Shutdown()
        {
            foreach (var identity in Spawned())
            {
                identity.ResetState();
                if (!identity.sceneObject) Object.Destroy(identity.gameObject);
            }
            objects.Clear();
            connections.Clear();
            localConnection = null;
            active = false;
        }

        internal static void Clear()
        {
            Shutdown();
            lastNetId = 0;
        }

        #region Connections

        /// <summary>A client connects: the host's own (local) or a peer.</summary>
        internal static NetworkConnection Connect(bool local)
        {
            var conn = new NetworkConnection(local ? 0 : ++lastPeerId);
            connections.Add(conn);
            if (local) localConnection = conn;
            if (Manager != null) Manager.OnServerConnect(conn);
            return conn;
        }

        internal static void Disconnect(NetworkConnection conn)
        {
            connections.Remove(conn);
            conn.isReady = false;
            foreach (var identity in Spawned()) identity.observers.Remove(conn);
            if (Manager != null) Manager.OnServerDisconnect(conn);
            else DestroyPlayersForConnection(conn);
        }

        /// <summary>The host's local client stops: its connection leaves without the server being told.</summary>
        internal static void DropLocal()
        {
            connections.Remove(localConnection);
            localConnection = null;
        }

        internal static void ReceiveReady(NetworkConnection conn)
        {
            if (Manager != null) Manager.OnServerReady(conn);
            else SetClientReady(conn);
        }

        internal static void ReceiveAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (Manager != null) Manager.OnServerAddPlayer(conn, playerControllerId);
        }

        /// <summary>The connection is ready: it starts observing every object whose scripts accept it.</summary>
        internal static void SetClientReady(NetworkConnection conn)
        {
            conn.isReady = true;
            foreach (var identity in Spawned())
                if (identity.Behaviours.All(b => b.OnCheckObserver(conn))) identity.AddObserver(conn);
        }

        internal static void SetAllClientsNotReady()
        {
            foreach (var conn in connections) conn.isReady = false;
        }

        internal static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (var identity in Spawned())
                if (identity.connectionToClient == conn) Destroy(identity.gameObject);
            conn.player = null;
        }

        private static NetworkManager Manager => NetworkManager.singleton;

        #endregion

        #region Spawning

        public static void Spawn(GameObject obj) => SpawnObject(obj, null, false);

        /// <summary>Spawns an object owned by the connection of the given player object.</summary>
        public static bool SpawnWithClientAuthority(GameObject obj, GameObject player)
        {
            NetworkIdentity owner = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (owner == null || owner.connectionToClient == null)
            {
                Debug.LogError("SpawnWithClientAuthority player object " + player + " is not a player.");
                return false;
            }
            return SpawnObject(obj, owner.connectionToClient, false);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            conn.playerControllerId = playerControllerId;
            return SpawnObject(player, conn, true);
        }

        /// <summary>The new object becomes the connection's player; the old one stays spawned, no longer a player.</summary>
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn.player != null) conn.player.isLocalPlayer = false;
            return AddPlayerForConnection(conn, player, playerControllerId);
        }

        /// <summary>Spawns every object of the loaded scene that has a NetworkIdentity and is not spawned yet.</summary>
        internal static void SpawnObjects()
        {
            foreach (var identity in Object.FindObjectsOfType<NetworkIdentity>())
                if (!identity.isServer)
                {
                    identity.sceneObject = true;
                    SpawnObject(identity.gameObject, null, false);
                }
        }

        private static bool SpawnObject(GameObject obj, NetworkConnection owner, bool isPlayer)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return false;
            }
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null || identity.isServer)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity or is spawned already.");
                return false;
            }
            bool local = owner != null && owner == localConnection && NetworkClient.active;
            identity.netId = new NetworkInstanceId(++lastNetId);
            objects[identity.netId.Value] = identity;
            identity.isServer = true;
            identity.connectionToClient = owner;
            identity.hasAuthority = owner == null || local;
            identity.isLocalPlayer = isPlayer && local;
            if (isPlayer) owner.player = identity;

            NetworkBehaviour[] behaviours = identity.Behaviours;
            foreach (var b in behaviours) Call(b.OnStartServer);
            identity.RebuildObservers(true);
            SendState(identity, true);
            if (!NetworkClient.active) return true;
            foreach (var b in behaviours) Call(b.OnStartClient);
            if (identity.hasAuthority) foreach (var b in behaviours) Call(b.OnStartAuthority);
            if (identity.isLocalPlayer) foreach (var b in behaviours) Call(b.OnStartLocalPlayer);
            return true;
        }

        /// <summary>Unspawns the object and destroys it (at the end of the frame).</summary>
        public static void Destroy(GameObject obj)
        {
            UnSpawn(obj);
            Object.Destroy(obj);
        }

        /// <summary>Takes the object out of the network; it stays in the scene.</summary>
        public static void UnSpawn(GameObject obj)
        {
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null) return;
            Forget(identity);
            identity.ResetState();
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
            => objects.TryGetValue(netId.Value, out var identity) && identity != null ? identity.gameObject : null;

        internal static void Forget(NetworkIdentity identity)
        {
            if (objects.TryGetValue(identity.netId.Value, out var found) && ReferenceEquals(found, identity)) objects.Remove(identity.netId.Value);
        }

        private static NetworkIdentity[] Spawned() => objects.Values.Where(i => i != null).ToArray();

        #endregion

        #region State

        /// <summary>True when the host's own client observes the object, so messages for it arrive here.</summary>
        internal static bool SeenLocally(NetworkIdentity identity)
            => NetworkClient.active && localConnection != null && localConnection.isReady && identity.observers.Contains(localConnection);

        /// <summary>Writes the object's state (all of it, or the dirty SyncVars) and clears the dirty bits; the host's
        /// client reads it back when it observes the object. Peers have no program behind them to read it.</summary>
        internal static void SendState(NetworkIdentity identity, bool initialState)
        {
            var writer = new NetworkWriter();
            writer.Write(identity.netId);
            NetworkBehaviour[] behaviours = identity.Behaviours;
            foreach (var b in behaviours) b.OnSerialize(writer, initialState);
            foreach (var b in behaviours) b.ClearAllDirtyBits();
            if (SeenLocally(identity)) ClientScene.ApplyState(writer.AsArray(), initialState);
        }

        /// <summary>Runs a script's network callback; an exception is logged, as the engine does for messages.</summary>
        internal static void Call(Action callback)
        {
            try { callback(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        #endregion
    }
}
