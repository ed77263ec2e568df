using TMPro;
using UnityEngine;

//
// GUI to test the arena upload controller
//
public class ArenaUploadGUI : MonoBehaviour
{
	/// <summary>
	/// Both buttons forward to this controller, so it must be assigned in the Inspector.
	/// </summary>
	[SerializeField] private ArenaUploadController controller;

	/// <summary>
	/// Called from a UI button, with no logic of its own.
	/// </summary>
	public void UploadDefaultArena()
	{
		controller.UploadDefaultArena();
	}

	public void DeleteDefaultArena()
	{
		controller.DeleteDefaultArena();
	}
}
