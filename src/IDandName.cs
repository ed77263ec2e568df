/// <summary>
/// A player taking part in a match.
/// </summary>
[System.Serializable]
public class IDandName
{
    public int id;
    public string name;
}
