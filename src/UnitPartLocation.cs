/// <summary>
/// The ten places on a unit model where a part prefab is shown.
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
    Head,
}
