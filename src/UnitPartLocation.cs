/// <summary>
/// Where a part sits on a unit's model.
/// </summary>
public enum UnitPartLocation
{
    Engine,
    Chassis,
    Torso,
    Arms,
    MountL2,
    MountL1,
    MountCenter,
    MountR1,
    MountR2,
    Head
}
