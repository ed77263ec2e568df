using UnityEngine;

public partial class ScaleRotator
{
    /// <summary>
    /// The scale the object starts at and the one it grows or shrinks to.
    /// </summary>
    [SerializeField] private Vector3 beginSize;
    [SerializeField] private Vector3 endSize = Vector3.one;
}
