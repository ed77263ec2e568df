using System;
using UnityEngine;


[RequireComponent(typeof(ArmyStructure))]
public class SquadPlacer : MonoBehaviour
{
    private ArmyStructure armyStructure;

    private void Awake()
    {
        armyStructure = GetComponent<ArmyStructure>();
    }

    public void Interact(Field field, InteractMode interactMode, int slotIndex, Action<bool> placedHandler)
    {
        // A tap off the map or on an invalid field reports failure at once so the caller can re-enable placing.
        if (field == null || field.IsValidDestination(false) == false)
        {
            placedHandler(false);
            return;
        }

        // If scrap is short it reports failure too, so the caller can re-enable placing.
        if (PayForArmy(slotIndex))
        {
            armyStructure.PlaceArmy(slotIndex, field.Position, (army) =>
            {
                placedHandler(true);
            });
        }
        else
        {
            placedHandler(false);
        }
    }


    /// <summary>
    /// Deducts the slot's scrap cost only when the balance covers it; an exact balance is enough
    /// and leaves zero.
    /// </summary>
    public bool PayForArmy(int index)
    {
        //retrieve army cost

        int armyCost = armyStructure.ArmyDataModels[index].ScrapCost;

        //if budget can afford

        if (DependenciesContainer.Instance.PlayerDataModel.Scrap >= armyCost)
        {
            DependenciesContainer.Instance.PlayerDataModel.AddScrap(-armyCost);
            return true;
        }

        //else return

        PopUpHandler.Instance.ErrorMesg(() => { }, false, "MISSING RESOURCES", armyCost.ToString() + " SCRAP REQUIRED");
        return false;
    }

}
