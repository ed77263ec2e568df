/*
 * Keeps its GameObject, and any components on it, alive across scene loads, and does nothing else.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ServerController : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
