/// <summary>
/// Whether this side of a match hosts it or joins it.
/// </summary>
public enum GameMode
{
    Client,
    Server,
}
