/// <summary>
/// An arena with its map bytes in base64.
/// </summary>
[System.Serializable]
public class GetArenaResponse
{
    public int id;
    public string name;
    public int numberOfPlayers;
    public string data;
}
