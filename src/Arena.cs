/*
 * Holds one arena's name, list position and size values; ArenaController.Init sets the name and
 * index, while the size limit comes from the inspector.
 */
using UnityEngine;

public class Arena : MonoBehaviour
{
	[ SerializeField ] private int maxSize = 5;

	private int index;
	private int currentSize;

	private bool active;
	private string arenaName = "TestArena";

	public string ArenaName
	{
		get { return arenaName; }
	}

	public int CurrentSize
	{
		get { return currentSize; }
		set { currentSize = value; }
	}

	public int MaxSize
	{
		get { return maxSize; }
	}

	public int Index
	{
		get { return index; }
	}

	public bool Active
	{
		get { return active; }
	}

	/// <summary>
	/// Index is this arena's position in the controller's list of child arenas.
	/// </summary>
	public void Init( string arenaName, int index, ArenaController arenaController )
	{
		this.arenaName = arenaName;
		this.index = index;
	}
}
