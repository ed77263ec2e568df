/*
 * Base for the editing states, sharing the info panel and the unit type that the derived state
 * sets while editing.
 */
using UnityEngine;
using UnityEngine.Networking;


public abstract class EditHangarState : HangarState
{
    [SerializeField] protected UnitStatsToInfoPanel unitStatsToInfoPanel;
    protected UnitType activeUnitType;

    public UnitType ActiveUnitType
    {
        get
        {
            return activeUnitType;
        }
    }
}
