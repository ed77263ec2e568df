using UnityEngine;

/// <summary>
/// Moves the inspect camera and the switch handle along with the robot view, and puts them back.
/// </summary>
public partial class InspectStateHandler : MonoBehaviour
{
    /// <summary>
    /// World positions of the handle and the camera before SetCamera moved them.
    /// </summary>
    private Vector3 handlePosition;
    private Vector3 cameraPosition;
}
