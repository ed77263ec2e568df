/*
 * A player's trade of an amount of a product. The product type is stored as its byte value, and
 * date starts at zero.
 */
using UnityEngine;

public struct TradeDataModel 
{
	public int tradeId;

	public int playerId;

	public byte productType;

	public int amount;

	public long date;

	public TradeDataModel(int tradeId, int playerId, CustomProductType productType, int amount)
	{
		this.tradeId = tradeId;
		this.playerId = playerId;
		this.productType = (byte)productType;
		this.amount = amount;
		this.date = 0;
	}
}
