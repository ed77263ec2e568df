/*
 * Holds a static reference to the last awakened controller and passes arena changes to the
 * CurrentArena component on the same object.
 */
using UnityEngine;
using Random = System.Random;

[RequireComponent(typeof(CurrentArena))]
public class GameController : MonoBehaviour
{
    private static GameController instance;

    private CurrentArena currentArena;

    public static GameController Instance
    {
        get { return instance; }
    }

    [SerializeField]
    private bool dontDestroyOnLoad = true;

    private void Awake()
    {
        if (dontDestroyOnLoad) DontDestroyOnLoad(this);

        // A later controller's Awake overwrites this reference, and the earlier controller stays
        // alive.
        instance = this;

        currentArena = GetComponent<CurrentArena>();
    }

    public void SetCurrentArena(Arena arena)
    {
        currentArena.FromArena(arena);
    }
}
