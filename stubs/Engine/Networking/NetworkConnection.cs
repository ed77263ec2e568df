// Stand-in for UnityEngine.Networking.NetworkConnection, NetworkClient and ClientScene (UNet HLAPI), written for
// this project. No transport: the host's client and server share one local connection; the other player is a
// connection with no program behind it (EngineHost.AddPeer).
namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        /// <summary>The host's own client is connection 0; peers count up from 1.</summary>
        public int connectionId { get; }
        public bool isReady { get; set; }
        internal NetworkIdentity player;
        internal short playerControllerId;

        internal NetworkConnection(int connectionId) { this.connectionId = connectionId; }

        public override string ToString() => "connection(" + connectionId + ")";
    }

    public class NetworkClient
    {
        /// <summary>True while this process runs a client (alone or as the host's).</summary>
        public static bool active { get; internal set; }

        /// <summary>The connection to the server.</summary>
        public NetworkConnection connection { get; }
        public bool isConnected { get; internal set; }

        internal NetworkClient(NetworkConnection connection)
        {
            this.connection = connection;
            isConnected = true;
        }
    }

    public static class ClientScene
    {
        public static GameObject FindLocalObject(NetworkInstanceId netId) => NetworkServer.FindLocalObject(netId);

        /// <summary>Tells the server this client has loaded its scene. A remote host has no program behind it.</summary>
        internal static void Ready(NetworkConnection conn)
        {
            if (NetworkServer.active && conn == NetworkServer.localConnection) NetworkServer.ReceiveReady(conn);
            else conn.isReady = true;
        }

        /// <summary>Asks the server for a player object.</summary>
        internal static void AddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (NetworkServer.active && conn == NetworkServer.localConnection) NetworkServer.ReceiveAddPlayer(conn, playerControllerId);
        }

        /// <summary>Reads a state message (netId, then each script's OnSerialize) into the object's scripts.</summary>
        internal static void ApplyState(byte[] message, bool initialState)
        {
            var reader = new NetworkReader(message);
            GameObject target = FindLocalObject(reader.ReadNetworkId());
            if (target == null) return;
            foreach (var behaviour in target.GetComponent<NetworkIdentity>().Behaviours) behaviour.OnDeserialize(reader, initialState);
        }
    }
}
