/*
 * Signed purchase record sent to the server. GetHash joins every field except localizedPrice with
 * commas, in declared order.
 */
using System;

[Serializable]
public class CreatePurchaseRequest : SignedModel
{
	public string currencyCode;
	public string localizedPrice;
	public string productId;
	public string storeId;
	public string transactionId;
	public int uranium;
	public int insurances;

	public override string GetHash()
	{
		return String.Format("{0},{1},{2},{3},{4},{5}", currencyCode, productId, storeId, transactionId, uranium, insurances);
	}
}
