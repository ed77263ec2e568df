/*
 * Creates a blank map in one of three sizes and locks the map camera while the menu is open. Each
 * size clears the editor's markers and mock units, builds the grid, rechecks the camera position
 * and closes the menu.
 */
using UnityEngine;
using FoW;

public class NewMapMenu : MonoBehaviour 
{	
	[SerializeField]
	FieldGroup fieldGroup;

	[SerializeField]
	FieldMapEditor fieldMapEditor;

	public void Open () 
	{
		gameObject.SetActive(true);
		FieldMapCamera.Locked = true;
	}

	public void Close () 
	{
		gameObject.SetActive(false);
		FieldMapCamera.Locked = false;
	}

	public void CreateSmallMap () 
	{
		CreateMap(21, 15);
	}

	public void CreateMediumMap () 
	{
		CreateMap(42, 30);
	}

	public void CreateLargeMap () 
	{
		CreateMap(81, 60);

	}

	void CreateMap (int x, int z) 
	{
		// The new map starts without the old map's custom markers and mock units.
		fieldMapEditor.CustomMarkerFieldIndices.Clear();
		fieldMapEditor.ClearMockUnits();
		fieldGroup.CreateMap(x, z);
		FieldMapCamera.ValidatePosition();
		Close();
	}
}
