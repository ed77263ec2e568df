/*
 * Signed match result listing each player's earned XP.
 */
using System;
using System.Collections.Generic;
using CSR.BackEnd;

[Serializable]
public class FinishMatchRequest : SignedModel
{
    public int id;
    public FinishMatchPlayer[] players;
	public override string GetHash()
	{

		// Only player pairs go into the hash, not id: players (2, 50) and (3, 10) give
		// "2,50,3,10".
		List<string> hashParts = new List<string>();

		foreach (FinishMatchPlayer player in players)
		{
			hashParts.Add(player.playerId.ToString());
			hashParts.Add(player.xpEarned.ToString());
		}
		return string.Join(",", hashParts.ToArray());
    }
}
