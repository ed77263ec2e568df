/// <summary>
/// The guild a player belongs to.
/// </summary>
public enum Guilds
{
}
