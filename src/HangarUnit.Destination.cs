using UnityEngine;

public partial class HangarUnit
{
    /// <summary>
    /// The unit's place in the formation, relative to its army, before the facing is applied.
    /// </summary>
    private Vector3 destinationPosition;

    /// <summary>
    /// The way the unit faces once it stands in its place.
    /// </summary>
    private Quaternion destinationRotation;
}
