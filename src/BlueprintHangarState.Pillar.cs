using UnityEngine;

public partial class BlueprintHangarState
{
    /// <summary>
    /// Where the pillar under the edited unit sinks to while a part is swapped.
    /// </summary>
    [SerializeField]
    private Vector3 downLocalPosition;
}
