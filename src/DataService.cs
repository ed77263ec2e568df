using UnityEngine;

/// <summary>
/// Base of the game's services: each adds its DataServer component to its own object and hands the
/// endpoint URLs of ServerAPI to it.
/// </summary>
public abstract class DataService : MonoBehaviour
{
}
