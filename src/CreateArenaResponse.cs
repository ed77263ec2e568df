/// <summary>
/// The arena the server created, with its map bytes in base64.
/// </summary>
[System.Serializable]
public class CreateArenaResponse
{
    public int arenaId;
    public string name;
    public int numberOfPlayers;
    public string data;
}
