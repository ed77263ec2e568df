/// <summary>
/// The store named in a purchase receipt.
/// </summary>
[System.Serializable]
public class ReceiptResponce
{
    public string Store;
}
