/*
 * Asks each serialized StatUpdater, in array order, to refresh its own stat whenever UpdateUI is
 * called; an empty array does nothing.
 */
using UnityEngine;

public class BuildStatsGUI : MonoBehaviour
{
    [SerializeField]
    private StatUpdater[] updaters;
    public void UpdateUI(UnitRepresentation representation)
    {
        ChangeAllStats(representation);
    }

    void ChangeAllStats(UnitRepresentation representation)
    {
        foreach (StatUpdater item in updaters)
        {
            item.UpdateStat();
        }

    }

}
