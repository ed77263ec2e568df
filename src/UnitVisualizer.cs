/*
 * Holds a unit's ten part slots, each a scene object set in the inspector, and replaces their
 * contents with part prefabs. Awake wraps every location object in a UnitPartPrefabVisual, which
 * from then on tracks that slot's current object. SetAllUnitParts fills every slot at once, and
 * ChangeUnitPart swaps the one slot chosen by UnitPartLocation. Both need Awake to have run first,
 * since the wrappers are null before it.
 */
using UnityEngine;

public class UnitVisualizer : MonoBehaviour {
    
    public UnitPartScriptebleObject unitPartPrefabReader;

    /// <summary>
    /// Placeholder objects marking where each part goes; their transforms give the spawn position,
    /// rotation and parent, and each one is destroyed once a prefab replaces it.
    /// </summary>
    public GameObject engineLocation;
    public GameObject chassisLocation;
    public GameObject torsoLocation;
    public GameObject armsLocation;
    public GameObject mountL2Location;
    public GameObject mountL1Location;
    public GameObject mountCLocation;
    public GameObject mountR1Location;
    public GameObject mountR2Location;
    public GameObject headLocation;
    
    /// <summary>
    /// After a swap these point at the new instance, while the matching public field still refers
    /// to the destroyed placeholder.
    /// </summary>
    private UnitPartPrefabVisual engine;
    private UnitPartPrefabVisual chassis;
    private UnitPartPrefabVisual torso;
    private UnitPartPrefabVisual arms;
    private UnitPartPrefabVisual mountL2;
    private UnitPartPrefabVisual mountL1;
    private UnitPartPrefabVisual mountC;
    private UnitPartPrefabVisual mountR1;
    private UnitPartPrefabVisual mountR2;
    private UnitPartPrefabVisual head;

    public void Awake() {
        engine = new UnitPartPrefabVisual(engineLocation);
        chassis = new UnitPartPrefabVisual(chassisLocation);
        torso = new UnitPartPrefabVisual(torsoLocation);
        arms = new UnitPartPrefabVisual(armsLocation);
        mountL2 = new UnitPartPrefabVisual(mountL2Location);
        mountL1 = new UnitPartPrefabVisual(mountL1Location);
        mountC = new UnitPartPrefabVisual(mountCLocation);
        mountR1 = new UnitPartPrefabVisual(mountR1Location);
        mountR2 = new UnitPartPrefabVisual(mountR2Location);
        head = new UnitPartPrefabVisual(headLocation);
    }

    /// <summary>
    /// A null prefab leaves that slot's current object in place, so callers can pass null for slots
    /// to keep.
    /// </summary>
    public void SetAllUnitParts(GameObject enginePrefab, GameObject chassisPrefab, GameObject torsoPrefab, GameObject armsPrefab, GameObject mountL2Prefab, GameObject mountL1Prefab,
         GameObject mountCPrefab, GameObject mountR1Prefab, GameObject mountR2Prefab, GameObject headPrefab) {
        engine.InstanciateUnitPartPrefab(enginePrefab);
        chassis.InstanciateUnitPartPrefab(chassisPrefab);
        torso.InstanciateUnitPartPrefab(torsoPrefab);
        arms.InstanciateUnitPartPrefab(armsPrefab);
        mountL2.InstanciateUnitPartPrefab(mountL2Prefab);
        mountL1.InstanciateUnitPartPrefab(mountL1Prefab);
        mountC.InstanciateUnitPartPrefab(mountCPrefab);
        mountR1.InstanciateUnitPartPrefab(mountR1Prefab);
        mountR2.InstanciateUnitPartPrefab(mountR2Prefab);
        head.InstanciateUnitPartPrefab(headPrefab);
    }

    public void ChangeUnitPart(GameObject prefab, UnitPartLocation location) {
        switch (location) {
            case UnitPartLocation.Engine:
                this.engine.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.Chassis:
                this.chassis.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.Torso:
                this.torso.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.Arms:
                this.arms.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.MountL2:
                this.mountL2.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.MountL1:
                this.mountL1.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.MountCenter:
                this.mountC.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.MountR1:
                this.mountR1.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.MountR2:
                this.mountR2.InstanciateUnitPartPrefab(prefab);
                break;
            case UnitPartLocation.Head:
                this.head.InstanciateUnitPartPrefab(prefab);
                break;
            // Locations with no case here change nothing.
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the transform of whatever fills the torso slot now, the spawned part after a swap;
    /// if torsoLocation was never assigned this throws NullReferenceException.
    /// </summary>
    public Transform TorsoLocation() {
        return this.torso.PrefabLocation.transform;
    }
}
