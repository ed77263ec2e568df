using System.Collections.Generic;

/// <summary>
/// A player's squats and their data models, by slot: the hero at slot 0, the armies, the constructor and the harvester.
/// </summary>
public class SquatCollection
{
    private const int slotCount = 8;

    private readonly Squat[] squats = new Squat[slotCount];
    private readonly Army[] armies = new Army[slotCount];
    private ArmyDataModel[] armyDataModels;

    public Squat[] Squats => squats;
    public Army[] Armies => armies;
    public Army Hero => armies[0];
    public ArmyDataModel[] ArmyDataModels => armyDataModels;
    public int ConstructorIndex { get; private set; }
    public int HarvesterIndex { get; private set; }

    public Constructor Constructor
    {
        get { return squats[ConstructorIndex] as Constructor; }
        set { squats[ConstructorIndex] = value; }
    }

    public Harvester Harvester
    {
        get { return squats[HarvesterIndex] as Harvester; }
        set { squats[HarvesterIndex] = value; }
    }

    /// <summary>
    /// The models by slot; the constructor's and the harvester's slots are those of the models of their type.
    /// </summary>
    public void InitDataModels(ArmyDataModel[] dataModels)
    {
        armyDataModels = dataModels;
        foreach (ArmyDataModel dataModel in dataModels)
        {
            if (dataModel == null) continue;
            if (dataModel.unitType == UnitType.Constructor) ConstructorIndex = dataModel.slot;
            if (dataModel.unitType == UnitType.Harvester) HarvesterIndex = dataModel.slot;
        }
    }

    public void SetArmy(Army army)
    {
        armies[army.SlotIndex] = army;
        squats[army.SlotIndex] = army;
    }

    /// <summary>
    /// Playable squats on the field, leaving out the one at the given slot.
    /// </summary>
    public int GetPlayableSquadInArenaCount(int excludeSlot)
    {
        int count = 0;
        for (int i = 0; i < squats.Length; i++)
        {
            if (i != excludeSlot && squats[i] != null && squats[i].IsPlayable) count++;
        }
        return count;
    }

    /// <summary>
    /// The models of playable squads (hero and armies) never placed; a destroyed one is not built again.
    /// </summary>
    public List<ArmyDataModel> PlayableSquadsToBuild
    {
        get
        {
            List<ArmyDataModel> toBuild = new List<ArmyDataModel>();
            foreach (ArmyDataModel dataModel in armyDataModels)
            {
                if (dataModel != null && (dataModel.unitType == UnitType.Hero || dataModel.unitType.IsCombatUnit()) && ReferenceEquals(squats[dataModel.slot], null))
                {
                    toBuild.Add(dataModel);
                }
            }
            return toBuild;
        }
    }
}
