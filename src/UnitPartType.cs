/// <summary>
/// Kinds of unit part; UnitPartContainer indexes its parts by value from Engine = 1.
/// </summary>
public enum UnitPartType
{
    Tail,
    Engine,
    Chassis,
    Torso,
    Arms,
    Mount,
    Head,
    MountCenter,
}
