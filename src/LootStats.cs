/*
 * Adds this unit's configured fuel, uranium and scrap to a field when it dies there, marks the
 * field as holding loot and counts one more death on it. Ownership comes from the last
 * ArmyStructure found that is not the unit's own, taken as the opponent. The loot is flagged as
 * the local player's when the unit is not in that structure's group and that structure belongs to
 * the local player.
 */
using UnityEngine;

public class LootStats : MonoBehaviour
{
    [SerializeField]
    private int fuel;

    [SerializeField]
    private int uranium;

    [SerializeField]
    private int scrap;




    public void SetUnitLootOnField(Field dField)
    {
        dField.Fuel += fuel;
        dField.Uranium += uranium;
        dField.Scrap += scrap;
        dField.FieldWithLoot = true;

        Army army = GetComponent<Army>();
        ArmyStructure[] armyStructures = FindObjectsOfType<ArmyStructure>();
        ArmyStructure opponentArmyStructure = null;

        for (int i = 0; i < armyStructures.Length; i++)
        {
            if (army.ArmyStructure != armyStructures[i])
            {
                opponentArmyStructure = armyStructures[i];
            }
        }

        dField.YourLoot = !army.IsInSameStructure(opponentArmyStructure) && opponentArmyStructure.isLocalPlayer;



        AddDeathToField(dField);

    }

    /// <summary>
    /// Overwrites the values set in the inspector.
    /// </summary>
    public void SetSquadLootData(int Fuel, int Uranium, int Scrap)
    {
        fuel = Fuel;
        uranium = Uranium;
        scrap = Scrap;
    }
    private void AddDeathToField(Field dField)
    {
        // LootSpawner divides by this count to scale the main pile.
        dField.deathsOnField++;
    }

}
