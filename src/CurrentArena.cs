/*
 * Keeps one CurrentArena alive across scene loads: the first instance becomes Instance and later
 * ones destroy their GameObject. FromArena copies an arena's name and size, and connected starts
 * false.
 */
using UnityEngine;

public class CurrentArena : MonoBehaviour
{
	private static CurrentArena instance;
	private string arenaName;
	private int playerCount;
	private bool connected;
	public static CurrentArena Instance { get { return instance; } }
	public string ArenaName { get { return arenaName; } }
	public int PlayerCount { get { return playerCount; } }
	public bool Connected { get { return connected; } }

	private void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		connected = false;
		DontDestroyOnLoad(gameObject);
	}
	
	public void FromArena(Arena arena)
	{
		arenaName = arena.ArenaName;
		// PlayerCount holds the arena's maximum size, not the number of players who joined.
		playerCount = arena.MaxSize;
	}
}
