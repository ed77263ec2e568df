/*
 * Signed battle result whose hash is its four ints joined by commas, e.g. "3,5,120,40".
 */
using System;

[Serializable]
public class FinishBattleRequest : SignedModel
{
	public int battleId;
	public int winningArmyId;
	public int damageDone;
	public int damageReceived;

	public override string GetHash()
	{
		return string.Format("{0},{1},{2},{3}", battleId, winningArmyId, damageDone, damageReceived);
	}
}
