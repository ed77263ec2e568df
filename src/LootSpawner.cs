/*
 * Places loot pile objects on fields. Small piles go to randomly chosen spawn offsets, and each
 * offset is removed once used; the shared list is refilled from the field's spawn points only when
 * it is empty. The main pile sits at the field centre and is scaled by deaths relative to the
 * clicks needed. A positive uranium amount selects the uranium pile prefab instead of the regular
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class LootSpawner : MonoBehaviour
{
    #region Data

    #region UnityEngine
    [SerializeField]
    private GameObject lootPile;
    #endregion
    [SerializeField]
    private GameObject uraniumPile;
    #region Privates
    private float BigLootPileSizeX = 0.7f;
    private float BigLootPileSizeY = 0.3f;
    private float BigLootPileSizeZ = 0.7f;

    private FieldLootSpawnOffset spawnPoints;
    /// <summary>
    /// Shared across all fields, so offsets left over from one field can be used for the next field
    /// before a refill happens.
    /// </summary>
    private List<Vector3> points = new List<Vector3>();
    private Vector3 nextPoint;

    #endregion

    #endregion


    public void SpawnSmallPile(Field dField, Vector3 unitpos)
    {
        spawnPoints = dField.SpawnPoints;
        // The points are taken anew only once all are used.
        if (points.Count == 0)
        {
            points.AddRange(spawnPoints.SpawnPoints);
        }

        GameObject lootPileInstance = null;
        if (dField.Uranium > 0)
        {
            lootPileInstance = Instantiate(uraniumPile);
        }
        else if(dField.Uranium <= 0)
        {
            lootPileInstance = Instantiate(lootPile);
        }
        lootPileInstance.transform.SetParent(dField.gameObject.transform);
        // The chosen offset is subtracted from the field's world position.
        lootPileInstance.transform.position = dField.transform.position - GetSpawnPoint(); 
    }

    private Vector3 GetSpawnPoint()
    {
        // Picks a random remaining point and removes it, so each point is used once until all are;
        // a field with no points makes Range return 0 and indexing throws.
        int randomIndex = Random.Range(0, points.Count);
        nextPoint = points[randomIndex];
        points.Remove(points[randomIndex]);
        return nextPoint;
    }

    public void SpawnMainPileSetLootAble(Field dField)
    {        
        GameObject lootPileInstance = null;
        if (dField.Uranium > 0)
        {
            lootPileInstance = Instantiate(uraniumPile);
        }
        if (dField.Uranium == 0)
        {
            lootPileInstance = Instantiate(lootPile);
        }
        // Uses float division, so 3 deaths with 6 needed clicks gives a scale of (0.35, 0.15,
        // 0.35).
        lootPileInstance.transform.localScale = new Vector3( BigLootPileSizeX  * dField.deathsOnField / dField.maxAmountOfNeededClicks, BigLootPileSizeY * dField.deathsOnField / dField.maxAmountOfNeededClicks, BigLootPileSizeZ * dField.deathsOnField / dField.maxAmountOfNeededClicks);
        lootPileInstance.transform.SetParent(dField.gameObject.transform);
        lootPileInstance.transform.position = dField.transform.position;
        // The field keeps the pile's transform and starting scale for later use.
        dField.bigLootPile = lootPileInstance.transform;
        dField.bigLootPileSize = lootPileInstance.transform.localScale;
    }

}
