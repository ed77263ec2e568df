/*
 * Moves the overworld view between planet, region and arena zoom levels. Zooming into a region
 * turns fog off, hides the region controller, and activates and initializes the arena controller
 * for that region. ToggleRegion moves the arena controller between its start position and
 * regionInvisiblePosition at the end of the frame. Picking an arena is handed to the ArenaPicker
 * that RequireComponent keeps on the same object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ArenaPicker))]
public partial class OverWorldController : MonoBehaviour
{
	[SerializeField] private OverWorldStats overWorldStats;
	[SerializeField] private RegionController regionController;
	[SerializeField] private ArenaController arenaController;
	ArenaPicker arenaPicker;

	Region currentRegion;

	OverWorldZoomLevel zoomLevel;

	// Where the arena view stands while a region is shown, and where it waits out of sight.
	Vector3 regionPosition;
	[SerializeField] private Vector3 regionInvisiblePosition;

	void Awake()
	{
		arenaPicker = GetComponent<ArenaPicker>();
		InitOverworld();
	}

	public OverWorldZoomLevel ZoomLevel
	{
		get { return zoomLevel; }
	}

	public void InitOverworld()
	{
		regionController.Init(this);
		zoomLevel = OverWorldZoomLevel.Planet;
		// The start position is read once here, so it is wherever the arena controller stands when
		// InitOverworld runs.
		regionPosition = arenaController.transform.position;
	}

	public void ZoomOut()
	{
		// From Arena, zooming out goes to Region, and from Region it goes to Planet; at Planet,
		// nothing happens.
		switch (zoomLevel) {
		case OverWorldZoomLevel.Region:
			ZoomOutEarth ();
			break;
		case OverWorldZoomLevel.Arena:
			ZoomOutRegion ();
			break;
		}
	}

	public void ZoomInRegion(Region region)
	{
		RenderSettings.fog = false;
		zoomLevel = OverWorldZoomLevel.Region;
		currentRegion = region;
		ToggleRegion (true);
		regionController.gameObject.SetActive (false);
		arenaController.gameObject.SetActive (true);
		arenaController.Init (currentRegion);
	}

	public void ZoomInArena(Arena arena)
	{
		zoomLevel = OverWorldZoomLevel.Arena;
		ToggleRegion (false);
	}

	public void ZoomOutRegion()
	{
		RenderSettings.fog = true;
		zoomLevel = OverWorldZoomLevel.Region;
		ToggleRegion (true);
	}

	public void ZoomOutEarth()
	{
		zoomLevel = OverWorldZoomLevel.Planet;
		ToggleRegion (false);
		regionController.gameObject.SetActive (true);
		// Leaving the region clears currentRegion, while the arena controller object stays active
		// but is moved to its hidden position.
		currentRegion = null;
	}

	void SwitchObjects(MonoBehaviour objToGo, MonoBehaviour objToCome)
	{
		objToGo.gameObject.SetActive(false);
		objToCome.gameObject.SetActive(true);
	}

	void ToggleRegion(bool on)
	{
		// The target is captured now, while the move itself waits for the end of the frame.
		Vector3 newPosition = on ? regionPosition : regionInvisiblePosition;

		StartCoroutine (Delay(() => {
			arenaController.transform.position = newPosition;
		}));
	}

	IEnumerator Delay(System.Action function)
	{
		yield return new WaitForEndOfFrame ();
		function ();
	}
    public void PickArena(Arena arena)
    {
        arenaPicker.PickArena(arena);
    }
}
