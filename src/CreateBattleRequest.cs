using System;
using CSR.BackEnd;

[Serializable]
public class CreateBattleRequest : SignedModel
{
	public int matchId;
	public int[] armyIds;

	public override string GetHash()
	{
		// The match id, then each army id, joined by commas: match 4 with armies 7 and 9 gives "4,7,9".
		return string.Format("{0},{1}", matchId, string.Join(",", armyIds));
	}
}
