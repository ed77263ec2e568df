/*
 * Signed player update. GetHash joins name, country, fuel, scrap and uranium, and leaves faction
 * out.
 */
using System;

[Serializable]
public class UpdatePlayerRequest : SignedModel
{
	public string displayName;
	public string countryCode;
	public int fuel;
	public int scrap;
	public int uranium;
	public int faction;

	public override string GetHash()
	{
		// Example: name "Ann", country "SE", fuel 5, scrap 0 and uranium 2 give "Ann,SE,5,0,2". A
		// null string becomes empty.
		return String.Format("{0},{1},{2},{3},{4}", displayName, countryCode, fuel, scrap, uranium);
	}
}
