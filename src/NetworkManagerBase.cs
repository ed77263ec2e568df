using UnityEngine;

/// <summary>
/// Base of the components that start the network of a scene.
/// </summary>
public abstract class NetworkManagerBase : MonoBehaviour
{
}
