/// <summary>
/// A real-money purchase the server recorded.
/// </summary>
[System.Serializable]
public class PurchaseRespons
{
    public int id;
    public int userId;
    public string momentUtc;
    public string transactionId;
    public string storeId;
    public string productId;
    public string currencieCode;
    public decimal localizedPrice;
}
