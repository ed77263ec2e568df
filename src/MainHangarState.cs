using UnityEngine;

public abstract class MainHangarState : HangarState
{
    private UnitPartScriptebleObject unitPartScriptableObject;
    /// <summary>
    /// Area index of the special area that SaveEditArmy and BuildBlueprint skip when mapping areas
    /// to slots.
    /// </summary>
    protected const int bruutArmyIdx = 4;
    /// <summary>
    /// Static, so all main states share one set of area indicators.
    /// </summary>
    protected static HangarArea[] areaTextures;

    public static int BruutArmyIdx { get { return bruutArmyIdx; } }
    public UnitPartScriptebleObject UnitPartScriptableObject
    {
        get
        {
            return unitPartScriptableObject;
        }
    }

    public override HangarStateType StateName
    {
        get
        {
            return HangarStateType.CloseUp;
        }
    }

    protected virtual void Init()
    {
        unitPartScriptableObject = DependenciesContainer.Instance.UnitPartScriptebleObject;
    }

    /// <summary>
    /// True only when the slot has an army, the level defines a squad size for it, the army is
    /// below the global unit cap, and the army with one more unit of the first unit's weight still
    /// fits in the slot's squad size, SquadSize[slot - 1].
    /// </summary>
    public bool RoomForExtraUnit(int index)
    {

        // Bounds check on SquadSize comes first in effect so the index lookup below cannot
        // overrun.
        if (HangarStateMachine.Armies[index] == null || DependenciesContainer.Instance.User.GetCurrentLevel().SquadSize.Length < index)
        {
            return false;
        }
        else
        {
            return DependenciesContainer.Instance.UnitPartScriptebleObject.MaxUnitsInSquad > HangarStateMachine.Armies[index].Units.Count 
                && !(DependenciesContainer.Instance.User.GetCurrentLevel().SquadSize[index - 1] < (HangarStateMachine.Armies[index].Units.Count + 1) * HangarStateMachine.Armies[index].Units[0].UnitPartContainer.Weight);
        }

    }
}
