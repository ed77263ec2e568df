/// <summary>
/// How the player touched the field.
/// </summary>
public enum InteractMode
{
    Tap,
    Hold
}
