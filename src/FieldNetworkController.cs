/*
 * Relays per-field changes across the network. A client method sends a command to the server, the
 * server checks the field index and broadcasts a client RPC, and each client's RPC handler applies
 * the change to its own Field at that index. Five changes travel this way: a field's squat, its
 * resource data, its resource count after mining, its occupied-by-walking flag, and the reset of
 * its loot pile. All of them share the fields array, which Init fills or which is filled lazily
 * from FieldGroup.Instance. Each Cmd and Rpc has a Call method that writes its arguments and an
 * Invoke method that reads them back in the same order, linked by ids registered in the static
 * constructor.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class FieldNetworkController : NetworkBehaviour
{
    /// <summary>
    /// Indexed by the fieldIndex that every message carries. It is null until Init runs or until
    /// one of the lazy fills copies FieldGroup.Instance.Fields.
    /// </summary>
    private Field[] fields;

    public FieldNetworkController()
    {

    }

    /// <summary>
    /// Keeps the group's array reference rather than a copy, and gives every field a reference back
    /// to this controller.
    /// </summary>
    public void Init(FieldGroup fieldGroup)
    {
        this.fields = fieldGroup.Fields;
        for (int i = 0; i < this.fields.Length; i++)
        {
            this.fields[i].FieldNetworkController = this;
        }
    }

    [Client]
    public void SyncSquat(Squat squat, int fieldIndex)
    {
        // This guard is repeated in each [Client] method. With no active client there is no
        // connection to send the command over, so the method only logs a warning and returns.
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void FieldNetworkController::SyncSquat(Squat,System.Int32)' called on server");
            return;
        }

        // Commands carry network ids rather than object references. A null squat is sent as
        // NetworkInstanceId.Invalid.
        NetworkInstanceId squatIdentity = squat == null ? NetworkInstanceId.Invalid : squat.NetId;
        this.CallCmdSyncSquat(squatIdentity, fieldIndex);
    }

    /// <summary>
    /// Runs on the server. Only the field index is checked; the squat id is forwarded exactly as
    /// received.
    /// </summary>
    [Command]
    public void CmdSyncSquat(NetworkInstanceId squatIdentity, int fieldIndex)
    {
        // Invalid indices are dropped silently, so no RPC goes out that would index outside the
        // fields array on a client.
        if (!this.IsValidFieldIndex(fieldIndex))
        {
            return;
        }

        this.CallRpcSyncSquat(squatIdentity, fieldIndex);
    }

    [ClientRpc]
    public void RpcSyncSquat(NetworkInstanceId squatIdentity, int fieldIndex)
    {
        // A client that never ran Init still has null fields, so this handler takes them from
        // FieldGroup.Instance before indexing.
        if (fields == null)
        {
            fields = FieldGroup.Instance.Fields;
        }

        // If the id matches no object on this client, squatGameObject is null, the squat is null,
        // and the field's squat is set to null.
        GameObject squatGameObject = ClientScene.FindLocalObject(squatIdentity);
        Squat squat = squatGameObject == null ? null : squatGameObject.GetComponent<Squat>();
        this.fields[fieldIndex].SetSquat(squat, false);
    }

    [Client]
    public void SetResourceData(int fieldIndex, FieldResourceData data)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void FieldNetworkController::SetResourceData(System.Int32,FieldResourceData)' called on server");
            return;
        }

        // Only data.Index and data.Type are sent; nothing else in FieldResourceData reaches the
        // other clients.
        this.CallCmdSetResourceData(fieldIndex, data.Index, data.Type);
    }

    [Command]
    public void CmdSetResourceData(int fieldIndex, int resourceIndex, ResourceType resourceType)
    {
        if (!this.IsValidFieldIndex(fieldIndex))
        {
            return;
        }

        this.CallRpcSetResourceData(fieldIndex, resourceIndex, resourceType);
    }

    /// <summary>
    /// Unlike RpcSyncSquat, this handler has no lazy fill. It depends on Init or an earlier lazy
    /// fill having set fields on this client.
    /// </summary>
    [ClientRpc]
    public void RpcSetResourceData(int fieldIndex, int resourceIndex, ResourceType resourceType)
    {
        this.fields[fieldIndex].SetResource(resourceType, resourceIndex, false, false);
    }

    /// <summary>
    /// Asks the server to mine from the field's pool. This method does not change the local count;
    /// the new count comes back through RpcUpdateResources.
    /// </summary>
    [Client]
    public void UpdateResources(int fieldIndex, int resourcesToSubtract)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void FieldNetworkController::UpdateResources(System.Int32,System.Int32)' called on server");
            return;
        }

        this.CallCmdUpdateResources(fieldIndex, resourcesToSubtract);
    }

    [Command]
    public void CmdUpdateResources(int fieldIndex, int resourcesToSubtract)
    {
        // Negative amounts are rejected. The Call method sends the int cast to uint, so -1 travels
        // as 4294967295 and casts back to -1 here, where this check stops it.
        if (!this.IsValidFieldIndex(fieldIndex) || resourcesToSubtract < 0)
        {
            return;
        }

        // The server's pool decides the outcome. The value Mine returns, not the requested amount,
        // is broadcast as the new count.
        int resources = this.fields[fieldIndex].ResourcePool.Mine(resourcesToSubtract);
        this.CallRpcUpdateResources(fieldIndex, resources);
    }

    /// <summary>
    /// Like RpcSetResourceData, this has no lazy fill and needs fields already set.
    /// </summary>
    [ClientRpc]
    public void RpcUpdateResources(int fieldIndex, int newResourceCount)
    {
        // This assigns rather than subtracts, so every client ends up holding the server's count,
        // even one that applied an earlier message late.
        this.fields[fieldIndex].ResourcePool.Resources = newResourceCount;
    }


    [Client]
    public void SyncOccupiedByWalking(int fieldIndex, bool occupiedByWalking)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void FieldNetworkController::SyncOccupiedByWalking(System.Int32,System.Boolean)' called on server");
            return;
        }

        this.CallCmdSyncOccupiedByWalking(fieldIndex, occupiedByWalking);
    }

    [Command]
    public void CmdSyncOccupiedByWalking(int fieldIndex, bool occupiedByWalking)
    {
        if (!this.IsValidFieldIndex(fieldIndex))
        {
            return;
        }

        this.CallRpcSyncOccupiedByWalking(fieldIndex, occupiedByWalking);
    }

    [ClientRpc]
    public void RpcSyncOccupiedByWalking(int fieldIndex, bool occupiedByWalking)
    {
        // Same lazy fill as in RpcSyncSquat, for clients where Init never ran.
        if (fields == null)
        {
            fields = FieldGroup.Instance.Fields;
        }

        this.fields[fieldIndex].SetOccupiedForWalking(occupiedByWalking, false);
    }

    [Client]
    public void RemoveLootPile(int fieldIndex)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void FieldNetworkController::RemoveLootPile(System.Int32)' called on server");
            return;
        }

        this.CallCmdRemoveLootPile(fieldIndex);
    }

    [Command]
    public void CmdRemoveLootPile(int fieldIndex)
    {
        if (!this.IsValidFieldIndex(fieldIndex))
        {
            return;
        }

        this.CallRpcRemoveLootPile(fieldIndex);
    }

    /// <summary>
    /// Also serves as the server-side lazy fill. A server whose fields were never set by Init takes
    /// them from FieldGroup.Instance, when that exists. With 10 fields, indices 0 to 9 pass and -1
    /// or 10 fail; if no fields can be found, every index fails.
    /// </summary>
    private bool IsValidFieldIndex(int fieldIndex)
    {
        if (this.fields == null && FieldGroup.Instance != null)
        {
            this.fields = FieldGroup.Instance.Fields;
        }

        return this.fields != null && fieldIndex >= 0 && fieldIndex < this.fields.Length;
    }

    /// <summary>
    /// Has no lazy fill, so fields must already be set on this client.
    /// </summary>
    [ClientRpc]
    public void RpcRemoveLootPile(int fieldIndex)
    {
        Field field = this.fields[fieldIndex];
        field.RessetLootPile(false);
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Server-side entry for a received CmdSyncSquat message, registered in the static constructor.
    /// It reads the network id and then the packed index, in the order CallCmdSyncSquat wrote them,
    /// so the two methods must change together.
    /// </summary>
    protected static void InvokeCmdCmdSyncSquat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSyncSquat called on client.");
        }
        else
        {
            ((FieldNetworkController)obj).CmdSyncSquat(reader.ReadNetworkId(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Reads the field index, the resource index, and then the resource type as a plain int,
    /// matching the writes in CallCmdSetResourceData.
    /// </summary>
    protected static void InvokeCmdCmdSetResourceData(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetResourceData called on client.");
        }
        else
        {
            ((FieldNetworkController)obj).CmdSetResourceData((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (ResourceType)reader.ReadInt32());
        }
    }

    /// <summary>
    /// Both values are read as packed uints and cast back to int. That cast is what lets a negative
    /// amount reach the check in CmdUpdateResources.
    /// </summary>
    protected static void InvokeCmdCmdUpdateResources(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdUpdateResources called on client.");
        }
        else
        {
            ((FieldNetworkController)obj).CmdUpdateResources((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Reads the index and then the boolean, mirroring CallCmdSyncOccupiedByWalking.
    /// </summary>
    protected static void InvokeCmdCmdSyncOccupiedByWalking(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSyncOccupiedByWalking called on client.");
        }
        else
        {
            ((FieldNetworkController)obj).CmdSyncOccupiedByWalking((int)reader.ReadPackedUInt32(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// Reads only the field index, the single value CallCmdRemoveLootPile writes.
    /// </summary>
    protected static void InvokeCmdCmdRemoveLootPile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRemoveLootPile called on client.");
        }
        else
        {
            ((FieldNetworkController)obj).CmdRemoveLootPile((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Takes one of three paths. With no active client it logs an error and sends nothing. On a
    /// host, which is both client and server, it runs CmdSyncSquat directly without a message. On a
    /// pure client it serializes the call.
    /// </summary>
    public void CallCmdSyncSquat(NetworkInstanceId squatIdentity, int fieldIndex)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSyncSquat called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSyncSquat(squatIdentity, fieldIndex);
        }
        else
        {
            // The message holds two shorts, then the command id registered for CmdSyncSquat, then
            // this object's netId so the server can find the receiving instance, then the
            // arguments.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSyncSquat);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(squatIdentity);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            this.SendCommandInternal(networkWriter, 0, "CmdSyncSquat");
        }
    }

    /// <summary>
    /// Uses the same three paths as CallCmdSyncSquat. The resource type is written as a full int to
    /// match ReadInt32 in InvokeCmdCmdSetResourceData.
    /// </summary>
    public void CallCmdSetResourceData(int fieldIndex, int resourceIndex, ResourceType resourceType)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSetResourceData called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSetResourceData(fieldIndex, resourceIndex, resourceType);
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSetResourceData);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            networkWriter.WritePackedUInt32((uint)resourceIndex);
            networkWriter.Write((int)resourceType);
            this.SendCommandInternal(networkWriter, 0, "CmdSetResourceData");
        }
    }

    /// <summary>
    /// Uses the same three paths. resourcesToSubtract is written as a packed uint, so its sign
    /// survives only through the cast back to int on the server.
    /// </summary>
    public void CallCmdUpdateResources(int fieldIndex, int resourcesToSubtract)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdUpdateResources called on server.");
        }
        else if (base.isServer)
        {
            this.CmdUpdateResources(fieldIndex, resourcesToSubtract);
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateResources);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            networkWriter.WritePackedUInt32((uint)resourcesToSubtract);
            this.SendCommandInternal(networkWriter, 0, "CmdUpdateResources");
        }
    }

    /// <summary>
    /// Uses the same three paths as the other command senders; the boolean follows the field index.
    /// </summary>
    public void CallCmdSyncOccupiedByWalking(int fieldIndex, bool occupiedByWalking)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSyncOccupiedByWalking called on server.");
        }
        else if (base.isServer)
        {
            this.CmdSyncOccupiedByWalking(fieldIndex, occupiedByWalking);
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSyncOccupiedByWalking);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            networkWriter.Write(occupiedByWalking);
            this.SendCommandInternal(networkWriter, 0, "CmdSyncOccupiedByWalking");
        }
    }

    /// <summary>
    /// Uses the same three paths. The message carries only the command id, netId and field index.
    /// </summary>
    public void CallCmdRemoveLootPile(int fieldIndex)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdRemoveLootPile called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRemoveLootPile(fieldIndex);
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdRemoveLootPile);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            this.SendCommandInternal(networkWriter, 0, "CmdRemoveLootPile");
        }
    }

    /// <summary>
    /// Client-side entry for RpcSyncSquat messages. Its read order matches the writes in
    /// CallRpcSyncSquat.
    /// </summary>
    protected static void InvokeRpcRpcSyncSquat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSyncSquat called on server.");
        }
        else
        {
            ((FieldNetworkController)obj).RpcSyncSquat(reader.ReadNetworkId(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Read order matches CallRpcSetResourceData, with the resource type read as a plain int.
    /// </summary>
    protected static void InvokeRpcRpcSetResourceData(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetResourceData called on server.");
        }
        else
        {
            ((FieldNetworkController)obj).RpcSetResourceData((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (ResourceType)reader.ReadInt32());
        }
    }

    /// <summary>
    /// Reads the count as a packed uint, matching CallRpcUpdateResources.
    /// </summary>
    protected static void InvokeRpcRpcUpdateResources(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcUpdateResources called on server.");
        }
        else
        {
            ((FieldNetworkController)obj).RpcUpdateResources((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Reads the index and then the boolean, as CallRpcSyncOccupiedByWalking writes them.
    /// </summary>
    protected static void InvokeRpcRpcSyncOccupiedByWalking(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSyncOccupiedByWalking called on server.");
        }
        else
        {
            ((FieldNetworkController)obj).RpcSyncOccupiedByWalking((int)reader.ReadPackedUInt32(), reader.ReadBoolean());
        }
    }

    /// <summary>
    /// Reads only the field index written by CallRpcRemoveLootPile.
    /// </summary>
    protected static void InvokeRpcRpcRemoveLootPile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcRemoveLootPile called on server.");
        }
        else
        {
            ((FieldNetworkController)obj).RpcRemoveLootPile((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Server only. Unlike the command senders, it has no path that calls the Rpc method directly;
    /// the call always goes out through SendRPCInternal. The second header short differs from the
    /// one the command senders write.
    /// </summary>
    public void CallRpcSyncSquat(NetworkInstanceId squatIdentity, int fieldIndex)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSyncSquat called on client.");
        }
        else
        {
            // Writes the layout InvokeRpcRpcSyncSquat reads: the RPC id, this object's netId, the
            // squat id, then the packed field index.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSyncSquat);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(squatIdentity);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            this.SendRPCInternal(networkWriter, 0, "RpcSyncSquat");
        }
    }

    /// <summary>
    /// Same layout as the other RPC senders, with the resource type written as a full int.
    /// </summary>
    public void CallRpcSetResourceData(int fieldIndex, int resourceIndex, ResourceType resourceType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetResourceData called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSetResourceData);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            networkWriter.WritePackedUInt32((uint)resourceIndex);
            networkWriter.Write((int)resourceType);
            this.SendRPCInternal(networkWriter, 0, "RpcSetResourceData");
        }
    }

    /// <summary>
    /// newResourceCount is written as a packed uint and cast back to int on the receiving client.
    /// </summary>
    public void CallRpcUpdateResources(int fieldIndex, int newResourceCount)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcUpdateResources called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcUpdateResources);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            networkWriter.WritePackedUInt32((uint)newResourceCount);
            this.SendRPCInternal(networkWriter, 0, "RpcUpdateResources");
        }
    }

    /// <summary>
    /// Writes the boolean after the field index, the order InvokeRpcRpcSyncOccupiedByWalking reads.
    /// </summary>
    public void CallRpcSyncOccupiedByWalking(int fieldIndex, bool occupiedByWalking)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSyncOccupiedByWalking called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSyncOccupiedByWalking);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            networkWriter.Write(occupiedByWalking);
            this.SendRPCInternal(networkWriter, 0, "RpcSyncOccupiedByWalking");
        }
    }

    /// <summary>
    /// Sends only the field index; each client then resets that field's loot pile.
    /// </summary>
    public void CallRpcRemoveLootPile(int fieldIndex)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcRemoveLootPile called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcRemoveLootPile);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)fieldIndex);
            this.SendRPCInternal(networkWriter, 0, "RpcRemoveLootPile");
        }
    }

    /// <summary>
    /// Pairs each message id with its Invoke handler when the type loads, before any instance sends
    /// or receives. The Call methods write these same ids, so an id changed in one place but not
    /// the other would send messages that match no handler.
    /// </summary>
    static FieldNetworkController()
    {
        kCmdCmdSyncSquat = 76576863;
        NetworkBehaviour.RegisterCommandDelegate(typeof(FieldNetworkController), kCmdCmdSyncSquat, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeCmdCmdSyncSquat));
        kCmdCmdSetResourceData = -1641008054;
        NetworkBehaviour.RegisterCommandDelegate(typeof(FieldNetworkController), kCmdCmdSetResourceData, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeCmdCmdSetResourceData));
        kCmdCmdUpdateResources = -275993268;
        NetworkBehaviour.RegisterCommandDelegate(typeof(FieldNetworkController), kCmdCmdUpdateResources, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeCmdCmdUpdateResources));
        kCmdCmdSyncOccupiedByWalking = -415813447;
        NetworkBehaviour.RegisterCommandDelegate(typeof(FieldNetworkController), kCmdCmdSyncOccupiedByWalking, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeCmdCmdSyncOccupiedByWalking));
        kCmdCmdRemoveLootPile = -564130642;
        NetworkBehaviour.RegisterCommandDelegate(typeof(FieldNetworkController), kCmdCmdRemoveLootPile, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeCmdCmdRemoveLootPile));
        kRpcRpcSyncSquat = -1516354231;
        NetworkBehaviour.RegisterRpcDelegate(typeof(FieldNetworkController), kRpcRpcSyncSquat, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeRpcRpcSyncSquat));
        kRpcRpcSetResourceData = 1395075508;
        NetworkBehaviour.RegisterRpcDelegate(typeof(FieldNetworkController), kRpcRpcSetResourceData, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeRpcRpcSetResourceData));
        kRpcRpcUpdateResources = -1534877002;
        NetworkBehaviour.RegisterRpcDelegate(typeof(FieldNetworkController), kRpcRpcUpdateResources, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeRpcRpcUpdateResources));
        kRpcRpcSyncOccupiedByWalking = -910758237;
        NetworkBehaviour.RegisterRpcDelegate(typeof(FieldNetworkController), kRpcRpcSyncOccupiedByWalking, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeRpcRpcSyncOccupiedByWalking));
        kRpcRpcRemoveLootPile = -1990213116;
        NetworkBehaviour.RegisterRpcDelegate(typeof(FieldNetworkController), kRpcRpcRemoveLootPile, new NetworkBehaviour.CmdDelegate(FieldNetworkController.InvokeRpcRpcRemoveLootPile));
        NetworkCRC.RegisterBehaviour("FieldNetworkController", 0);
    }

    /// <summary>
    /// Message ids, assigned only in the static constructor.
    /// </summary>
    private static int kCmdCmdSyncSquat;
    private static int kRpcRpcSyncSquat;
    private static int kCmdCmdSetResourceData;
    private static int kRpcRpcSetResourceData;
    private static int kCmdCmdUpdateResources;
    private static int kRpcRpcUpdateResources;
    private static int kCmdCmdSyncOccupiedByWalking;
    private static int kRpcRpcSyncOccupiedByWalking;
    private static int kCmdCmdRemoveLootPile;
    private static int kRpcRpcRemoveLootPile;

    /// <summary>
    /// No state travels through serialization. Returning false reports that nothing was written;
    /// every change goes through the command and RPC pairs instead.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    /// <summary>
    /// Left empty because OnSerialize never writes anything.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
