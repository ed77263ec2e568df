/*
 * Finds every Region under the regions root and initialises each one with the over-world
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class RegionController : MonoBehaviour
{
	[ SerializeField ] private GameObject regionsRoot;

	private List<Region> regions;
	/// <summary>
	/// Valid only after Init, because the list is created there.
	/// </summary>
	public int RegionCount { get { return regions.Count; } }

	public void Init( OverWorldController overWorldController )
	{
		regions = new List<Region>();
		regionsRoot.GetComponentsInChildren<Region>( regions );

		foreach( Region region in regions )
		{
			region.Init( this, overWorldController );
		}
	}
}
