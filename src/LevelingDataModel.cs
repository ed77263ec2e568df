/*
 * Holds one player level: the XP it needs, its tier, five squad sizes and amounts of uranium,
 * scrap and diesel. FromGetLevelsResponse builds a table indexed by level number, so a caller can
 * look a level up directly by its number.
 */
using System;

[Serializable]
public class LevelingDataModel
{
	public int playerLevel;
	public int xp;
	public int Tier;
	public int Squad1;   //Max size of squad1
	public int Squad2;
	public int Squad3;
	public int Squad4;
	public int Squad5;
	public int Uranium;
	public int Scrap;
	public int Diesel;
	public int[] SquadSize;

	/// <summary>
	/// Leaves every field at its default, including a null SquadSize.
	/// </summary>
	public LevelingDataModel() { }

	public LevelingDataModel(int playerLevel, int xp ,int tier, int squad1, int squad2, int squad3, int squad4, int squad5, int uranium, int scrap, int diesel)
	{
		this.playerLevel = playerLevel;
		this.xp = xp;
		Tier = tier;
		Squad1 = squad1;
		Squad2 = squad2;
		Squad3 = squad3;
		Squad4 = squad4;
		Squad5 = squad5;
		Uranium = uranium;
		Scrap = scrap;
		Diesel = diesel;
		// The same five sizes in order, so SquadSize[0] equals Squad1.
		SquadSize = new int[] { squad1, squad2, squad3, squad4, squad5 };
	}

	public static LevelingDataModel[] FromGetLevelsResponse(GetLevelsResponce[] getLevelsResponces)
	{
		// One slot longer than the response count so numbers 1..n fit. Levels 1, 2 and 3, for
		// example, give length 4 with slot 0 null. Missing numbers leave null slots, a repeated
		// number keeps the later entry, and a number above the count throws
		// IndexOutOfRangeException.
		LevelingDataModel[] levelingDataModels = new LevelingDataModel[getLevelsResponces.Length + 1];
		for (int i = 0; i < getLevelsResponces.Length; i++)
		{
			levelingDataModels[getLevelsResponces[i].number] = FromGetLevelResponse(getLevelsResponces[i]);
		}
		return levelingDataModels;
	}

	public static LevelingDataModel FromGetLevelResponse(GetLevelsResponce getLevelsResponce)
	{
		return new LevelingDataModel(getLevelsResponce.number, getLevelsResponce.requiredXp, getLevelsResponce.tier, getLevelsResponce.squad1Size,
			getLevelsResponce.squad2Size, getLevelsResponce.squad3Size, getLevelsResponce.squad4Size, getLevelsResponce.squad5Size,
			getLevelsResponce.uranium, getLevelsResponce.scrap, getLevelsResponce.diesel);
	}
}
