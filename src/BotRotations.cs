/// <summary>
/// The way the build stands turn; cast from -1 and 1.
/// </summary>
public enum BotRotations
{
    LEFT = -1,
    RIGHT = 1,
}
