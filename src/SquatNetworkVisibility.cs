/*
 * Controls which clients receive a squat over the network, using a set of ArmyStructures instead
 * of distance checks. On the owning client, a coroutine asks the server at each interval to refill
 * that set. The squat's own structure is added, and the same structure is also added to each squat
 * on the fields it can see. Refresh then rebuilds the NetworkIdentity observers from the set and,
 * after the first rebuild, empties it, so observers must be added again before each later rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Squat))]
public class SquatNetworkVisibility : NetworkBehaviour
{
	private Squat squat;
	private FieldGroup fieldGroup;
	private NetworkIdentity networkIdentity;
	[SerializeField]
	private float observerUpdateInterval = 0.5f;
	private bool firstRefresh;
	private HashSet<ArmyStructure> customObservers;

	void Awake()
	{
		firstRefresh = true;
		customObservers = new HashSet<ArmyStructure>();
		squat = GetComponent<Squat>();
		fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
		networkIdentity = GetComponent<NetworkIdentity>();
	}

    public override void OnStartClient()
    {
        StartCoroutine(UpdateOberversRoutine());
        CmdRefillCustomObservers();
    }

	public override bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize)
	{
        // Returning true makes the networking layer use this list, so only the connections of
        // structures in customObservers receive the squat.
        observers.Clear();
        foreach (var observer in customObservers)
        {
            observers.Add(observer.GetComponent<NetworkIdentity>().connectionToClient);
        }
		return true;
	}

	public override void OnSetLocalVisibility(bool vis)
	{
		squat.SetVisibility(vis);
	}

    public override bool OnCheckObserver(NetworkConnection conn)
    {
        // Returning false stops new connections from becoming observers on their own; visibility
        // comes only from the custom set.
        return false;
    }

    IEnumerator UpdateOberversRoutine()
	{
		while (true)
		{
			// Only the local owner's copy sends the command; other copies loop each frame without
			// waiting.
			if (squat.ArmyStructure != null && squat.ArmyStructure.isLocalPlayer)
			{
				yield return new WaitForSeconds(observerUpdateInterval);
                CmdRefillCustomObservers();
			}
			yield return null;
		}
	}

    [Command]
    public void CmdRefillCustomObservers()
    {
        RefillCustomObservers();
    }

	void RefillCustomObservers(bool refreshObservers = true)
	{
		customObservers.Add(squat.ArmyStructure);

		if (squat.CurrentField == null)
        {
            return;
        }

		var adjacentFields = fieldGroup.GetAdjacentFields(squat.CurrentField, squat.Vision);
		var visibleFields = adjacentFields.VisibleFields;

        // Starting at 1 skips the first visible field. Other squats get this observer without
        // refreshing, so it takes effect at their next Refresh.
        for (int i = 1; i < visibleFields.Count; i++)
        {
            var squatInVision = visibleFields[i].Squat;
            if (squatInVision != null)
            {
                squatInVision.NetworkVisibility.AddObserver(squat.ArmyStructure, false);
            }
        }

        if (refreshObservers)
        {
            Refresh();
        }
	}

	public void AddObserver(ArmyStructure armyStructure, bool refreshObservers = true)
	{
		customObservers.Add(armyStructure);
        if (refreshObservers)
        {
            Refresh();
        }
	}

	public void AddObserver(Army army, bool refreshObservers = true)
	{
		AddObserver(army.ArmyStructure, refreshObservers);
	}

	public void Refresh()
	{
		if (firstRefresh)
        {
            // The first rebuild passes initialize true and keeps the set; later rebuilds clear the
            // set after using it.
            networkIdentity.RebuildObservers(initialize: true);
            firstRefresh = false;
        }
        else
        {
            networkIdentity.RebuildObservers(initialize: false);
            customObservers.Clear();
        }
	}
    
    void OnFieldChanged(Field newField)
    {
        GetComponent<NetworkIdentity>().RebuildObservers(initialize: true);
    }

    IEnumerator WaitFor(Action done)
    {
        yield return new WaitForSeconds(3);
        GetComponent<NetworkIdentity>().RebuildObservers(initialize: false);
        done();
    }

    public bool ContainsObserver(ArmyStructure armyStructure)
    {
        if (customObservers == null)
        {
            return false;
        }
        return customObservers.Contains(armyStructure);
    }

    public bool ContainsObserver(Army army)
    {
        return ContainsObserver(army.ArmyStructure);
    }
}
