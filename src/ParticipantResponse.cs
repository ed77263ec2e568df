/// <summary>
/// A player taking part in a battle.
/// </summary>
[System.Serializable]
public class ParticipantResponse
{
    public int id;
    public int playerId;
    public bool isWinner;
}
