/*
 * Signed request to buy resources. Its hash is the three counts joined with commas.
 */
using System;

[Serializable]
public class BuyResourceRequest : SignedModel
{
	public int fuel;
	public int scrap;
	public int insurances;

	public override string GetHash()
	{
		return String.Format("{0},{1},{2}", fuel, scrap, insurances);
	}
}
