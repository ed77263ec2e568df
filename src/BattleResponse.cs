/// <summary>
/// A battle of a match with its participants.
/// </summary>
[System.Serializable]
public class BattleResponse
{
    public int id;
    public int matchId;
    public ParticipantResponse[] participants;
}
