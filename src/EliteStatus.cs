/// <summary>
/// The player's elite title; None shows no title.
/// </summary>
public enum EliteStatus
{
    None,
    Elite,
}
