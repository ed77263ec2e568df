/*
 * Keeps a player's user id, faction, name and level in four synced fields and lets the owning
 * client change them. A client call such as UpdateFaction passes a client check and goes to
 * CallCmdUpdateFaction. When this instance is also the server, that method runs the command
 * directly. Otherwise it writes a command message, and the server routes it by the id registered
 * in the static constructor to the matching Invoke handler and then the Cmd method. The Cmd
 * methods assign through the Network properties, and OnSerialize and OnDeserialize carry the
 * flagged values to clients. On the local player it also looks up the opposing ArmyStructure.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Awake reads the ArmyStructure on the same object, so the attribute makes Unity add one alongside
/// this component.
/// </summary>
[RequireComponent(typeof(ArmyStructure))]
public class PlayerNetworkController : NetworkBehaviour
{
    /// <summary>
    /// Assigned only in OnStartLocalPlayer, so on any instance that isn't the local player it stays
    /// null and EnemyStructure returns null.
    /// </summary>
    ArmyStructure enemyStructure;
    ArmyStructure armyStructure;

    public Faction Faction
    {
        get
        {
            return faction;
        }
    }

    public string UserName
    {
        get
        {
            return userName;
        }
    }

    public int UserLevel
    {
        get
        {
            return userLevel;
        }
    }

    public int UserId
    {
        get
        {
            return userId;
        }
    }

    public ArmyStructure EnemyStructure
    {
        get
        {
            return enemyStructure;
        }
    }

    /// <summary>
    /// Each synced field owns one dirty bit: userId 1, faction 2, userName 4, userLevel 8. The
    /// Network setters, OnSerialize and OnDeserialize must keep the same bits and the same order.
    /// </summary>
    [SyncVar] int userId;
    [SyncVar] Faction faction;
    [SyncVar] string userName;
    [SyncVar] int userLevel;

    /// <summary>
    /// Command ids assigned and registered in the static constructor; the CallCmd methods write
    /// them so the server can pick the matching Invoke handler.
    /// </summary>
    private static int kCmdCmdUpdateUserId;
    private static int kCmdCmdUpdateFaction;
    private static int kCmdCmdUpdateUserName;
    private static int kCmdCmdUpdateUserLevel;

    private void Awake()
    {
        armyStructure = GetComponent<ArmyStructure>();
    }

    /// <summary>
    /// Runs only for the owning client. The id from the user data model is stored locally and then
    /// sent to the server as a command, so the server's synced copy gets it too.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        NetworkuserId = DependenciesContainer.Instance.User.UserDataModel.UserId;
        UpdateUserId(userId);

        // Takes the first ArmyStructure found that isn't this player's own; with more than two in
        // the scene, which one wins depends on the order FindObjectsOfType returns.
        ArmyStructure[] armyStructures = FindObjectsOfType<ArmyStructure>();
        for (int i = 0; i < armyStructures.Length; i++)
        {
            if (armyStructures[i] != armyStructure)
            {
                enemyStructure = armyStructures[i];
                break;
            }
        }

        if (enemyStructure == null)
        {
            Debug.LogError("no enemyStructureFound");
        }
    }

    /// <summary>
    /// Each Update method logs a warning and stops when no client is active, and otherwise hands
    /// the value to its CallCmd method.
    /// </summary>
    [Client]
    public void UpdateUserId(int userId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void PlayerNetworkController::UpdateUserId(System.Int32)' called on server");
            return;
        }
        CallCmdUpdateUserId(userId);
    }

    [Client]
    public void UpdateFaction (Faction faction) {
		if (!NetworkClient.active)
		{
			Debug.LogWarning ("[Client] function 'System.Void PlayerNetworkController::UpdateFaction(Faction)' called on server");
			return;
		}
		CallCmdUpdateFaction(faction);
    }

    [Client]
    public void UpdateUserName(string userName)
    {
		if (!NetworkClient.active)
		{
			Debug.LogWarning ("[Client] function 'System.Void PlayerNetworkController::UpdateUserName(System.String)' called on server");
			return;
		}
		CallCmdUpdateUserName(userName);
    }

    [Client]
    public void UpdateUserLevel(int userLevel)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void PlayerNetworkController::UpdateUserLevel(System.Int32)' called on server");
            return;
        }
        CallCmdUpdateUserLevel(userLevel);
    }

	/// <summary>
	/// Runs on the server; assigning through the Network property marks the field's dirty bit so
	/// the new value goes to clients on the next serialization.
	/// </summary>
	[Command]
	public void CmdUpdateUserId(int userId)
	{
        NetworkuserId = userId; 
	}

	[Command]
	public void CmdUpdateFaction(Faction faction)
	{
        Networkfaction = faction;
	}

	[Command]
	public void CmdUpdateUserName(string userName)
	{
        NetworkuserName = userName;
    }

	
	[Command]
	public void CmdUpdateUserLevel(int userLevel)
	{
        NetworkuserLevel = userLevel;
    }

	void UNetVersion()
	{
	}

    public int NetworkuserId
    {
        get
        {
            return userId;
        }
        [param: In]
        set
        {
            SetSyncVar(value, ref userId, 1u);
        }
    }
    public Faction Networkfaction
    {
        get
        {
            return faction;
        }
        [param: In]
        set
        {
            SetSyncVar(value, ref faction, 2u);
        }
    }
    public string NetworkuserName
    {
        get
        {
            return userName;
        }
        [param: In]
        set
        {
            SetSyncVar(value, ref userName, 4u);
        }
    }
    public int NetworkuserLevel
    {
        get
        {
            return userLevel;
        }
        [param: In]
        set
        {
            SetSyncVar(value, ref userLevel, 8u);
        }
    }


	/// <summary>
	/// Reads the argument in the same packed form CallCmdUpdateUserId wrote and casts it back to
	/// int, so -1, sent as 4294967295, arrives as -1. Logs an error and does nothing when no server
	/// is active.
	/// </summary>
	protected static void InvokeCmdCmdUpdateUserId(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdUpdateUserId called on client.");
			return;
		}
		((PlayerNetworkController)obj).CmdUpdateUserId((int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Faction travels as a fixed four-byte int, not packed, matching Write((int)faction) in
	/// CallCmdUpdateFaction.
	/// </summary>
	protected static void InvokeCmdCmdUpdateFaction(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdUpdateFaction called on client.");
			return;
		}
		((PlayerNetworkController)obj).CmdUpdateFaction ((Faction)reader.ReadInt32 ());
	}

	protected static void InvokeCmdCmdUpdateUserName(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdUpdateUserName called on client.");
			return;
		}
		((PlayerNetworkController)obj).CmdUpdateUserName (reader.ReadString());
	}

	protected static void InvokeCmdCmdUpdateUserLevel(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdUpdateUserLevel called on client.");
			return;
		}
		((PlayerNetworkController)obj).CmdUpdateUserLevel ((int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// In the host case this instance is also the server, so the command runs in place and nothing
	/// is written. Otherwise the message carries two short header values, the command id, this
	/// object's netId and the packed argument, in that order.
	/// </summary>
	public void CallCmdUpdateUserId(int userId)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdUpdateUserId called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdUpdateUserId(userId);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateUserId);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)userId);
		SendCommandInternal(networkWriter, 0, "CmdUpdateUserId");
	}

	public void CallCmdUpdateFaction(Faction faction)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdUpdateFaction called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdUpdateFaction(faction);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateFaction);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)faction);
		SendCommandInternal(networkWriter, 0, "CmdUpdateFaction");
	}

	public void CallCmdUpdateUserName(string userName)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdUpdateUserName called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdUpdateUserName(userName);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateUserName);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(userName);
		SendCommandInternal(networkWriter, 0, "CmdUpdateUserName");
	}

    public void CallCmdUpdateUserLevel(int userLevel)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdUpdateUserLevel called on server.");
            return;
        }
        if (base.isServer)
        {
            CmdUpdateUserLevel(userLevel);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateUserLevel);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)userLevel);
        SendCommandInternal(networkWriter, 0, "CmdUpdateUserLevel");
    }

    /// <summary>
    /// Registers each Invoke handler under its command id for this type. The CallCmd methods write
    /// the same static fields, so sender and receiver share one id per command.
    /// </summary>
    static PlayerNetworkController()
	{
		kCmdCmdUpdateUserId = -167858504;
		NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworkController), kCmdCmdUpdateUserId, InvokeCmdCmdUpdateUserId);
		kCmdCmdUpdateFaction = -1853380630;
		NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworkController), kCmdCmdUpdateFaction, InvokeCmdCmdUpdateFaction);
		kCmdCmdUpdateUserName = 1896884456;
		NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworkController), kCmdCmdUpdateUserName, InvokeCmdCmdUpdateUserName);
        kCmdCmdUpdateUserLevel = -1327843129;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworkController), kCmdCmdUpdateUserLevel, InvokeCmdCmdUpdateUserLevel);
		NetworkCRC.RegisterBehaviour("PlayerNetworkController", 0);
	}

	/// <summary>
	/// With forceAll, all four values are written in field order and true is returned. Otherwise
	/// the dirty mask is written once, before the first changed value, followed by each changed
	/// value in bit order. For mask 10 (bits 2 and 8), that is 10, then faction as an int, then
	/// userLevel packed. With nothing dirty, only the mask 0 is written and false is returned.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)userId);
			writer.Write((int)faction);
			writer.Write(userName);
			writer.WritePackedUInt32((uint)userLevel);
			return true;
		}
		bool wroteSyncVars = false;
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!wroteSyncVars)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteSyncVars = true;
			}
			writer.WritePackedUInt32((uint)userId);
		}
		if ((base.syncVarDirtyBits & 2u) != 0u)
		{
			if (!wroteSyncVars)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteSyncVars = true;
			}
			writer.Write((int)faction);
		}
		if ((base.syncVarDirtyBits & 4u) != 0u)
		{
			if (!wroteSyncVars)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteSyncVars = true;
			}
			writer.Write(userName);
		}
        if ((base.syncVarDirtyBits & 8u) != 0u)
        {
            if (!wroteSyncVars)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVars = true;
            }
            writer.WritePackedUInt32((uint)userLevel);
        }
        if (!wroteSyncVars)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return wroteSyncVars;
	}

	/// <summary>
	/// Mirrors OnSerialize. The initial state holds all four values in fixed order, while updates
	/// start with the mask and hold only the flagged fields, so reads must follow the same bit
	/// order or the stream misaligns.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			userId = (int)reader.ReadPackedUInt32();
			faction = (Faction)reader.ReadInt32();
			userName = reader.ReadString();
			userLevel = (int)reader.ReadPackedUInt32();
			return;
		}
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			userId = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 2) != 0)
		{
			faction = (Faction)reader.ReadInt32();
		}
		if ((dirtyBits & 4) != 0)
		{
			userName = reader.ReadString();
		}
		if ((dirtyBits & 8) != 0)
		{
			userLevel = (int)reader.ReadPackedUInt32();
		}
	}
}
