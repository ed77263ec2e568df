// Stand-in for UnityEngine.Networking.NetworkBehaviour and NetworkCRC (UNet HLAPI), written for this project. The
// weaver-style code of the scripts runs for real: a command or RPC message is written into a NetworkWriter, read
// back on the receiving side and handed to the delegate registered for its hash, on the object with its netId.
// A SyncVar change is serialized with OnSerialize and read back with OnDeserialize where the object is seen.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        /// <summary>Message types the weaver writes after the length slot.</summary>
        internal const short CommandMessage = 5, RpcMessage = 2;

        private static readonly Dictionary<int, (Type type, CmdDelegate invoke)> commands = new Dictionary<int, (Type, CmdDelegate)>();
        private static readonly Dictionary<int, (Type type, CmdDelegate invoke)> rpcs = new Dictionary<int, (Type, CmdDelegate)>();

        private NetworkIdentity Identity => GetComponent<NetworkIdentity>();

        public bool isServer => Identity != null && Identity.isServer;
        public bool isLocalPlayer => Identity != null && Identity.isLocalPlayer;
        public NetworkInstanceId netId => Identity != null ? Identity.netId : default;
        public NetworkConnection connectionToClient => Identity != null ? Identity.connectionToClient : null;

        protected uint syncVarDirtyBits { get; private set; }

        public void SetDirtyBit(uint dirtyBit) => syncVarDirtyBits |= dirtyBit;
        public void ClearAllDirtyBits() => syncVarDirtyBits = 0;

        /// <summary>Sets a SyncVar; a change on the server is sent to the object's observers at once.</summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            fieldValue = value;
            SetDirtyBit(dirtyBit);
            if (isServer) NetworkServer.SendState(Identity, false);
        }

        /// <summary>Registering again under the same hash replaces the earlier delegate.</summary>
        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) => commands[cmdHash] = (invokeClass, func);
        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) => rpcs[cmdHash] = (invokeClass, func);

        /// <summary>Sends a command to the server. When this process hosts it runs here; a remote host has no
        /// program behind it, so there the message goes nowhere.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (NetworkServer.active) Invoke(writer.AsArray());
        }

        /// <summary>Sends an RPC to the clients observing this object; the host's own client runs it here.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " called on an object the server has not spawned.");
                return;
            }
            if (NetworkServer.SeenLocally(Identity)) Invoke(writer.AsArray());
        }

        /// <summary>Reads a command or RPC message (length slot, type, hash, netId, arguments) and calls the
        /// delegate registered for the hash on the object with that netId.</summary>
        internal static void Invoke(byte[] message)
        {
            var reader = new NetworkReader(message);
            reader.ReadInt16();
            short type = reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId id = reader.ReadNetworkId();
            var table = type == CommandMessage ? commands : rpcs;
            GameObject target = NetworkServer.FindLocalObject(id);
            if (target == null || !table.TryGetValue(hash, out var entry))
            {
                Debug.LogWarning("Found no object " + id + " or no handler " + hash + " for a message of type " + type);
                return;
            }
            entry.invoke((NetworkBehaviour)target.GetComponent(entry.type), reader);
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStartLocalPlayer() { }

        /// <summary>Writes this script's state; nothing unless the script overrides it.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        /// <summary>Returning true makes the set filled here the object's observers.</summary>
        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) => false;
        public virtual bool OnCheckObserver(NetworkConnection conn) => true;
        public virtual void OnSetLocalVisibility(bool vis) { }
    }

    public class NetworkCRC
    {
        private static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();

        /// <summary>Records a networked script's name and channel.</summary>
        public static void RegisterBehaviour(string name, int channel) => scripts[name] = channel;
    }
}
