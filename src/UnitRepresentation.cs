/*
 * Pairs a Unit prefab with a button sprite, a color and a mesh prefab. Name, build cost, health,
 * fuel and speed are read from the prefab at each access, so they need unitPrefab assigned.
 */
using UnityEngine;

/// <summary>
/// used in the Armory and UnitManufacture scene to define baseUnits
/// where sprite is used as a button graphic.
/// </summary>
[CreateAssetMenu(menuName = "Units/UnitRepresentation")]
public class UnitRepresentation : ScriptableObject
{
    [SerializeField] private Unit unitPrefab;
    [SerializeField] private Sprite sprite;
    [SerializeField] private Color color;
    [SerializeField] private GameObject meshPrefab;

    public Unit Prefab { get => unitPrefab; }
    public GameObject MeshPrefab { get => meshPrefab; }
    public string Name { get => unitPrefab.name; }
    public int BuildCost { get => unitPrefab.UnitPartContainer.BuildCost; }
    public int Health { get => unitPrefab.Health; }
    public int Fuel { get => unitPrefab.Fuel; }
    public int MovementSpeed { get => unitPrefab.MovementSpeed; }
    public Color Color { get => color; }
    public Sprite Sprite { get => sprite; }

    public void SetPrefab(Unit prefab)
    {
        unitPrefab = prefab;
    }

    /// <summary>
    /// Unlike SetPrefab, this also makes the unit's own GameObject the mesh prefab.
    /// </summary>
    public void SetUnit(Unit unit)
    {
        unitPrefab = unit;
        meshPrefab = unit.gameObject;
    }
}
