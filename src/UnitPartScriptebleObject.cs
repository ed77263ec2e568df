using UnityEngine;

/// <summary>
/// The unit-part catalog's constants: how many units a squad holds at most.
/// </summary>
[CreateAssetMenu(menuName = "Units/Unit Parts")]
public class UnitPartScriptebleObject : ScriptableObject
{
    [SerializeField] private int maxUnitsInSquad;

    public int MaxUnitsInSquad => maxUnitsInSquad;
}
