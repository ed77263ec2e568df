/// <summary>
/// A player's experience earned in a finished match.
/// </summary>
[System.Serializable]
public class FinishMatchPlayer
{
    public int playerId;
    public int xpEarned;
}
