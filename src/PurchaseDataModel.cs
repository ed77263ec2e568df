/*
 * Client-side copy of a stored purchase. FromPurchaseRespons maps one server response field by
 * field, and FromPurchaseResponses maps an array into a new array of the same length and order.
 */
using System;

[Serializable]
public struct PurchaseDataModel
{
	public int id;
	public string currencieCode;
	/// <summary>
	/// Held as a decimal here, while CreatePurchaseRequest sends the price as a string.
	/// </summary>
	public decimal localizedPrice;
	public string momentUtc;
	public string productID;
	public string storeID;
	public string transactionID;
	public int userId;

	/// <summary>
	/// The parameters are not in field order (transaction, then store, then product, then currency
	/// and price), so positional callers must follow this list.
	/// </summary>
	public PurchaseDataModel(int purchaseId, int userId, string momentUtc, string transactionID, string storeID, string productID, string currencieCode, decimal localizedPrice)
	{
		this.id = purchaseId;
		this.userId = userId;
		this.transactionID = transactionID;
		this.storeID = storeID;
		this.productID = productID;
		this.momentUtc = momentUtc;
		this.currencieCode = currencieCode;
		this.localizedPrice = localizedPrice;
	}

	public static PurchaseDataModel FromPurchaseRespons(PurchaseRespons respons)
	{
		return new PurchaseDataModel(respons.id, respons.userId, respons.momentUtc, respons.transactionId, respons.storeId, respons.productId, respons.currencieCode, respons.localizedPrice);
	}

	public static PurchaseDataModel[] FromPurchaseResponses(PurchaseRespons[] respons)
	{
		// respons must not be null. An empty array gives an empty result.
		var models = new PurchaseDataModel[respons.Length];
		for (int i = 0; i < models.Length; i++)
		{
			models[i] = FromPurchaseRespons(respons[i]);
		}
		return models;
	}
}
