/*
 * Turns left clicks on a collider carrying an Arena into an arena choice on the over-world
 * controller, using a main-camera ray limited to rayDistance.
 */
using UnityEngine;

/// <summary>
/// Unity adds an ArenaController to this object if it has none.
/// </summary>
[ RequireComponent( typeof( ArenaController ) ) ]
public class RegionInput : MonoBehaviour
{
	[ SerializeField ] private OverWorldController overWorldController;
	[ SerializeField ] private float rayDistance = 100.0f;
	
	void Update()
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			RaycastHit hit;

			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

			if( Physics.Raycast( ray, out hit, rayDistance ) )
			{
				Arena arena = hit.collider.GetComponent<Arena>();

				if( arena != null )
				{
					overWorldController.PickArena( arena );
				}
			}
		}
	}
}
