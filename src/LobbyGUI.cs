using UnityEngine;

/// <summary>
/// The lobby's screen, as the network manager holds it.
/// </summary>
public class LobbyGUI : MonoBehaviour
{
}
