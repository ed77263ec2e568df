/*
 * On each left click, casts a ray from the main camera through the cursor, and asks the region to
 * load its arenas if the hit collider carries a Region.
 */
using UnityEngine;

public class EarthInput : MonoBehaviour
{
	[ SerializeField ] private float rayDistance = 100.0f;

	void Update()
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			RaycastHit hit;

			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

			if( Physics.Raycast( ray, out hit, rayDistance ) )
			{
				Region region = hit.collider.GetComponent<Region>();

				if( region != null )
				{
					region.LoadArenas();
				}
			}
		}
	}
}
