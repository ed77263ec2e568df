/// <summary>
/// The kind of hero a faction fields.
/// </summary>
public enum HeroType
{
    Bruut,
}
