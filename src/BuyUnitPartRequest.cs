/*
 * Signed request to buy one unit part. Its hash is the part id.
 */
using System;

[Serializable]
public class BuyUnitPartRequest : SignedModel
{
	public int unitPartId;

	public override string GetHash()
	{
		return unitPartId.ToString();
	}
}
