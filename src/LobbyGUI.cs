using UnityEngine;

/// <summary>
/// The lobby's screen, which the network manager keeps a reference to.
/// </summary>
public class LobbyGUI : MonoBehaviour
{
}
