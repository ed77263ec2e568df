/*
 * Selecting a region raises onRegionSelected, requests the arena with that region's id from the
 * dependencies container, and rotates the view toward that region's rotation. When the rotation
 * completes, the scene load starts through SceneAsyncChanger.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class RegionSelector : MonoBehaviour {

	[SerializeField] private ShowRotation rotator;
	[SerializeField] private int[] regionIds;
	[SerializeField] private Vector3[] regionRotations;

	public event Action<RegionName> onRegionSelected;

	public void SelectRegion (RegionName region) {
		SelectRegion ((int)region);
	}

	public void SelectRegion (int region) {
		if (onRegionSelected != null) {
			onRegionSelected((RegionName) region);
		}

		// The region number indexes both regionIds and regionRotations, so it must be below both
		// lengths. For example, region 2 uses regionIds[2] and regionRotations[2].
		DependenciesContainer.Instance.GetArena(regionIds[region]);
		rotator.RotateTowards (regionRotations[region], RegionReached);
	}

	void RegionReached () {
		GoToNewScene ();
	}

	public void GoToNewScene () {
        DependenciesContainer.Instance.SceneAsyncChanger.LoadSceneWithAll();
		
	}

	public void SetSceneActivation(bool active) {
		// With allowSceneActivation false, Unity holds a finished async load before activating it
		// until the flag is set to true.
		DependenciesContainer.Instance.SceneAsyncChanger.asyncLoad.allowSceneActivation = active;
	}
}
