using System;
using CSR.BackEnd;

[Serializable]
public class CreateBattleRequest : SignedModel
{
	public int matchId;
	public int[] armyIds;

	public override string GetHash()
	{
		// armyIds.ToString() gives the array type name, not its elements, so the hash does not
		// change with which armies are sent.
		return string.Format("{0},{1}", matchId, armyIds.ToString());
	}
}
