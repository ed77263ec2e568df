using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spots on a field, as offsets from its centre, where loot piles may be placed.
/// </summary>
[System.Serializable]
public class FieldLootSpawnOffset
{
    [SerializeField]
    private Vector3[] spawnPoints = new Vector3[0];

    public IEnumerable<Vector3> SpawnPoints => spawnPoints;
}
