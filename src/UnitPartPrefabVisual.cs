/*
 * Tracks the object standing in one part slot and swaps it for an instance of a part prefab.
 */
using UnityEngine;

public class UnitPartPrefabVisual {
    
    private GameObject prefabLocation;
    
    public UnitPartPrefabVisual(GameObject _prefabLocation) {
        this.prefabLocation = _prefabLocation;
    }
    public GameObject PrefabLocation {
        get {
            return this.prefabLocation;
        }
    }

    /// <summary>
    /// Spawns at the current object's position, rotation and parent and takes its name, then
    /// destroys it and keeps the instance, so the next call replaces that; a null slot or prefab
    /// changes nothing.
    /// </summary>
    public void InstanciateUnitPartPrefab(GameObject prefab) {
        if (this.prefabLocation != null && prefab != null) {
            GameObject instance = GameObject.Instantiate(prefab, this.prefabLocation.transform.position, this.prefabLocation.transform.rotation, this.prefabLocation.transform.parent);
            instance.name = this.prefabLocation.transform.name;
            GameObject.Destroy(this.prefabLocation);
            this.prefabLocation = instance;
        }
    }

    public void InstanciateAndSnapUnitPartPrefab(GameObject prefab) {
        
    }
}
