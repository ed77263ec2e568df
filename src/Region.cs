/*
 * Represents a clickable region. RegionController.Init gives it the over-world controller, a click
 * passes it back through LoadArenas to zoom in, and ArenaController reads its texture and arena
 * names.
 */
using System.Collections.Generic;
using UnityEngine;

public class Region : MonoBehaviour
{
	[ SerializeField ] private string regionName;
	[ SerializeField ] private Texture2D backgroundTexture;

	private int currentSize;
	private int maxSize;

	private OverWorldController overWorldController;

	public string RegionName
	{
		get { return regionName; }
	}

	public Texture2D BackgroundTexture
	{
		get { return backgroundTexture; }
	}

	public void Init( RegionController regionController, OverWorldController overWorldController )
	{
		this.overWorldController = overWorldController;
	}

	public void LoadArenas()
	{
		overWorldController.ZoomInRegion( this );
	}

	/// <summary>
	/// Appends the index to the region name, so "North" with amount 3 gives "North0", "North1" and
	/// "North2"; an amount of 0 or less gives an empty list.
	/// </summary>
	public List<string> GetArenaNames( int amount )
	{
		List<string> names = new List<string>();

		for( int i = 0; i < amount; i++ )
		{
			names.Add( regionName + i );
		}

		return names;
	}
}
