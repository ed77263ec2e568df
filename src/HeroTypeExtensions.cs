using System.Text.RegularExpressions;

/// <summary>
/// The names of the heroes as shown to the player.
/// </summary>
public static class HeroTypeExtensions
{
    /// <summary>
    /// The hero's name with a space before each inner capital, e.g. IronBruut gives "Iron Bruut".
    /// </summary>
    public static string ToNameString(this HeroType heroType)
    {
        return Regex.Replace(heroType.ToString(), "(\\B[A-Z])", " $1");
    }
}
