/*
 * Spawns the explosion prefab explosionHeight units above the object as soon as it wakes. It syncs
 * no state, so OnSerialize writes nothing and reports no change.
 */
using Stores;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
public class SquadKilledHandler : NetworkBehaviour 
{
	[SerializeField] GameObject explosionPrefab;
	[SerializeField] float explosionHeight;

	private void Awake()
	{
		Instantiate(explosionPrefab, transform.position + Vector3.up * explosionHeight, Quaternion.identity);
	}

	void UNetVersion()
	{
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		return false;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
	}
}
