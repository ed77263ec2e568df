using UnityEngine;

/// <summary>
/// The unit-part catalog's constants: how many units a squad holds at most, their spacing and their models.
/// </summary>
[CreateAssetMenu(menuName = "Units/Unit Parts")]
public class UnitPartScriptebleObject : ScriptableObject
{
    [SerializeField] private int maxUnitsInSquad;
    [SerializeField] private float distanceBetweenUnits;
    [SerializeField] private GameObject heroUnitPrefab;
    [SerializeField] private GameObject constructorUnitPrefab;
    [SerializeField] private GameObject infantryUnitPrefab;
    [SerializeField] private GameObject enhancerUnitPrefab;
    [SerializeField] private GameObject artilleryUnitPrefab;
    [SerializeField] private GameObject cavalryUnitPrefab;

    public int MaxUnitsInSquad => maxUnitsInSquad;
    /// <summary>
    /// The space between neighbouring units of a squad's formation.
    /// </summary>
    public float DistanceBetweenUnits => distanceBetweenUnits;
    /// <summary>
    /// The models of the units by type.
    /// </summary>
    public GameObject HeroUnitPrefab => heroUnitPrefab;
    public GameObject ConstructorUnitPrefab => constructorUnitPrefab;
    public GameObject InfantryUnitPrefab => infantryUnitPrefab;
    public GameObject EnhancerUnitPrefab => enhancerUnitPrefab;
    public GameObject ArtilleryUnitPrefab => artilleryUnitPrefab;
    public GameObject CavalryUnitPrefab => cavalryUnitPrefab;
}
