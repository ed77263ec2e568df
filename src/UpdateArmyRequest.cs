/*
 * Serializable request carrying an army id with its score, fuel and insurances.
 */
using System;

[Serializable]
public struct UpdateArmyRequest
{
	public int armyId;
	public int score;
	public int fuel;
	public int insurances;

	public UpdateArmyRequest(int armyId, int score, int fuel, int insurances)
	{
		this.armyId = armyId;
		this.score = score;
		this.fuel = fuel;
		this.insurances = insurances;
	}
}
