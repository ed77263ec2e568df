/*
 * Drives online matchmaking for a lobby game. Init stores a ready callback and the match settings,
 * then either creates a public match or searches for one by name and joins the first result. The
 * results arrive in the OnMatchCreate and OnMatchJoined overrides. On failure they show a retry
 * dialog; on success they poll every frame until this process is hosting or connected, then run
 * the stored callback. Players spawn at the base class's start positions if any are registered,
 * otherwise at the first spawnable field of the field group. Instance points to whichever object
 * ran Awake last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public partial class ArenaNetworkManager : NetworkLobbyManager
{
	[SerializeField]
	private string defaultMatchhName = "AlphaMatch";
	[SerializeField]
	private uint defaultMatchSize = 25;
	[SerializeField]
	private bool useServer;
	[SerializeField]
	private ErrorGUI errorGUI;
	[SerializeField]
	private bool inMainScene;
	[SerializeField]
	private DataServer dataServer;
	[SerializeField]
	private FieldGroup fieldGroup;
	private bool doSpawnPlayer;
	/// <summary>
	/// Callback given to Init. WaitForServer runs it after every successful create or join,
	/// including one reached through a retry.
	/// </summary>
	private Action OnInit;

	private static ArenaNetworkManager instance;

	public bool InMainScene
	{
		get { return inMainScene; }
		set { inMainScene = value; }
	}
	public bool DoSpawnPlayer { get { return doSpawnPlayer; } set { doSpawnPlayer = value; } }
	public static ArenaNetworkManager Instance { get { return instance; } }

	private void Awake()
	{
		doSpawnPlayer = true;
		instance = this;
	}

	private void SpawnPlayer(NetworkConnection connection, short playerControllerId)
	{
		SpawnPlayerOnField(playerPrefab, connection, playerControllerId);
	}

	public void Init(GameMode mode, Action OnInit)
	{
		Init(mode, OnInit, defaultMatchhName, defaultMatchSize);
	}

	/// <summary>
	/// matchName and matchSize are base-class fields that the start methods and their retries read,
	/// so they are set before the switch. A mode other than Client or Server stores the settings
	/// but starts nothing.
	/// </summary>
	public void Init(GameMode mode, Action OnInit, string matchName, uint matchSize)
	{
		this.OnInit = OnInit;
		this.matchName = matchName;
		this.matchSize = matchSize;
		switch (mode)
		{
			case GameMode.Client:
				StartAsClient();
				break;
			case GameMode.Server:
				StartAsServer();
				break;
		}
	}

	private void SpawnPlayerOnField(GameObject prefab, NetworkConnection connection, short playerControllerId)
	{
		var player = (GameObject)null;
		// GetStartPosition picks among the start positions registered with the base class; fields
		// are searched only when none are registered.
		if (startPositions.Count > 0)
		{
			var startPosition = GetStartPosition();
			player = Instantiate(prefab, startPosition.position, startPosition.rotation);
		}
		else
		{
			var fields = fieldGroup.Fields;
			// The first field in array order with IsSpawnable set wins, and the loop stops there.
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].IsSpawnable)
				{
					var fieldTransform = fields[i].transform;
					player = Instantiate(prefab, fieldTransform.position, fieldTransform.rotation);
					break;
				}
			}
		}
		NetworkServer.AddPlayerForConnection(connection, player, playerControllerId);
	}

	/// <summary>
	/// Creates the match on the matchmaker; the base starts the host once it is made.
	/// </summary>
	private void StartAsServer()
	{
		StartMatchMaker();
		// Creates an advertised match with no password, no ELO target and domain 0.
		// StartMatchMaker runs first because it creates the matchMaker this call goes through.
		matchMaker.CreateMatch(matchName, matchSize, true, "", "", "", 0, 0, OnMatchCreate);
	}

	/// <summary>
	/// Joins the first match of this name; with none, the join fails.
	/// </summary>
	private void StartAsClient()
	{
		StartMatchMaker();
		// Searches the first page of up to 10 results for this name and skips private matches. A
		// failed request and an empty result both go through OnMatchJoined with success false, so
		// both show the same retry dialog.
		matchMaker.ListMatches(0, 10, matchName, true, 0, 0, (success, extendedInfo, matches) =>
		{
			if (success && matches.Count > 0)
				matchMaker.JoinMatch(matches[0].networkId, "", "", "", 0, 0, OnMatchJoined);
			else
				OnMatchJoined(false, "No match named " + matchName, null);
		});
	}

	public void ListMatches(Action<List<MatchInfoSnapshot>> callback)
	{
		// Applies no name filter and keeps private matches. It relies on matchMaker already
		// existing, which only the two start methods in this class create.
		matchMaker.ListMatches(0, 10, string.Empty, false, 0, 0, (success, extendedInfo, matches) =>
		{
			callback(matches);
		});
	}

	public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		// The base class handles the result first, on failure as well. Retry reruns the whole
		// creation with the stored name and size.
		base.OnMatchCreate(success, extendedInfo, matchInfo);
		if (success)
		{
			StartCoroutine(WaitForServer());
		}
		else
		{
			errorGUI.Activate("Creating a match on the server failed", "Try Again", () => { StartAsServer(); });
		}
	}

	public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		// Retry reruns the name search, so a match created in the meantime can still be found.
		base.OnMatchJoined(success, extendedInfo, matchInfo);
		if (success)
		{
			StartCoroutine(WaitForServer());
		}
		else
		{
			errorGUI.Activate("Joining the match failed", "Try Again", () => { StartAsClient(); });
		}
	}

	public void MatchExists(string matchName, Action<bool> callback)
	{
		matchMaker.ListMatches(0, 10, matchName, true, 0, 0, (success, extendedInfo, matches) =>
		{
			// A failed request gives false even if matches is non-empty. A successful request that
			// finds one public match with this name gives true.
			var matchExists = success && matches.Count > 0;
			callback(matchExists);
		});
	}

	private void OnUpdateArmySuccess()
	{
		print("Successfully updated the Army");
	}

	private void OnUpdateArmyFailure(string message)
	{
		print("Failed updating the Army: " + message);
	}

	/// <summary>
	/// Waits until this process runs the server (host) or its client is connected to the host's.
	/// </summary>
	private IEnumerator WaitForServer()
	{
		// One yield instruction is cached and reused for every frame of the wait.
		var waitForEndOfFrame = new WaitForEndOfFrame();
		// A host passes the first test and a remote client passes the second. While neither holds,
		// the coroutine keeps waiting and OnInit is not called.
		while (!NetworkServer.active && !IsClientConnected())
		{
			yield return waitForEndOfFrame;
		}
		OnInit();
	}
}
