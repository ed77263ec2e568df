/*
 * An asset created from the Units/Unit Parts menu that holds inspector-set values and exposes them
 * as read-only properties. It holds the squad size and unit spacing, one model prefab per unit
 * type, the part prefabs, and two sets of maxima: one for single parts and one for whole units.
 * GetUnitPartPrefab is its only logic, a linear search of the part prefabs by object name.
 */
using UnityEngine;

/// <summary>
/// The unit-part catalog's constants: the unit model of each unit type, the part prefabs (found by
/// part name), the squad limits and the highest stat values the stat panels scale against.
/// </summary>
[CreateAssetMenu(menuName = "Units/Unit Parts")]
public class UnitPartScriptebleObject : ScriptableObject
{
    [SerializeField] private int maxUnitsInSquad;
    [SerializeField] private float distanceBetweenUnits;

    /// <summary>
    /// Header only groups the fields in the inspector and does not change how they are serialized.
    /// </summary>
    [Header("Unit models")]
    [SerializeField] private GameObject heroUnitPrefab;
    [SerializeField] private GameObject constructorUnitPrefab;
    [SerializeField] private GameObject infantryUnitPrefab;
    [SerializeField] private GameObject enhancerUnitPrefab;
    [SerializeField] private GameObject artilleryUnitPrefab;
    [SerializeField] private GameObject cavalryUnitPrefab;

    /// <summary>
    /// One prefab per part, named as the part is named on the server.
    /// </summary>
    [SerializeField] private GameObject[] unitPartPrefabs;

    /// <summary>
    /// Each value here pairs with a stat of a single part. The Unit maxima block holds the same ten
    /// stats for a whole unit, so code that scales a value must read the set that matches what it
    /// shows.
    /// </summary>
    [Header("Part maxima")]
    [SerializeField] private int maxHealth;
    [SerializeField] private int maxAttack;
    [SerializeField] private int maxDefend;
    [SerializeField] private int maxSpeed;
    [SerializeField] private int maxVision;
    [SerializeField] private int maxRange;
    [SerializeField] private int maxBuildCost;
    [SerializeField] private int maxWeight;
    [SerializeField] private int maxattackSpeed;
    [SerializeField] private int maxDamagePerSecond;

    [Header("Unit maxima")]
    [SerializeField] private int maxHealthUnit;
    [SerializeField] private int maxAttackUnit;
    [SerializeField] private int maxDefendUnit;
    [SerializeField] private int maxSpeedUnit;
    [SerializeField] private int maxVisionUnit;
    [SerializeField] private int maxRangeUnit;
    [SerializeField] private int maxBuildCostUnit;
    [SerializeField] private int maxWeightUnit;
    [SerializeField] private int maxattackSpeedUnit;
    [SerializeField] private int maxDamagePerSecondUnit;

    /// <summary>
    /// The properties only read the inspector values, so no code can change the shared asset
    /// through them.
    /// </summary>
    public int MaxUnitsInSquad => maxUnitsInSquad;
    public float DistanceBetweenUnits => distanceBetweenUnits;

    public GameObject HeroUnitPrefab => heroUnitPrefab;
    public GameObject ConstructorUnitPrefab => constructorUnitPrefab;
    public GameObject InfantryUnitPrefab => infantryUnitPrefab;
    public GameObject EnhancerUnitPrefab => enhancerUnitPrefab;
    public GameObject ArtilleryUnitPrefab => artilleryUnitPrefab;
    public GameObject CavalryUnitPrefab => cavalryUnitPrefab;

    public int MaxHealth => maxHealth;
    public int MaxAttack => maxAttack;
    public int MaxDefend => maxDefend;
    public int MaxSpeed => maxSpeed;
    public int MaxVision => maxVision;
    public int MaxRange => maxRange;
    public int MaxBuildCost => maxBuildCost;
    public int MaxWeight => maxWeight;
    public int MaxattackSpeed => maxattackSpeed;
    public int MaxDamagePerSecond => maxDamagePerSecond;

    public int MaxHealthUnit => maxHealthUnit;
    public int MaxAttackUnit => maxAttackUnit;
    public int MaxDefendUnit => maxDefendUnit;
    public int MaxSpeedUnit => maxSpeedUnit;
    public int MaxVisionUnit => maxVisionUnit;
    public int MaxRangeUnit => maxRangeUnit;
    public int MaxBuildCostUnit => maxBuildCostUnit;
    public int MaxWeightUnit => maxWeightUnit;
    public int MaxattackSpeedUnit => maxattackSpeedUnit;
    public int MaxDamagePerSecondUnit => maxDamagePerSecondUnit;

    /// <summary>
    /// The prefab of the part with this name; null when the catalog has none.
    /// </summary>
    public GameObject GetUnitPartPrefab(string partName)
    {
        // An unassigned array returns null, the same as a name that is not found, so callers need
        // only one null check.
        if (unitPartPrefabs == null) return null;
        foreach (GameObject prefab in unitPartPrefabs)
        {
            // Null entries are skipped. Names compare with ordinal, case-sensitive string
            // equality, so "Head" and "head" differ, and when two prefabs share a name the first
            // in array order wins.
            if (prefab != null && prefab.name == partName) return prefab;
        }
        // Each call walks the whole array when nothing matches, so the cost grows with the number
        // of part prefabs.
        return null;
    }
}
