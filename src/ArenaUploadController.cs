/*
 * Builds an arena model from a map file in the app's persistent data folder, for the two public
 * actions a test GUI calls. Both actions load the model through GetDefaultArena and then only log
 * an error. The four private handlers print either the model's id, name and player count or a
 * failure message.
 */
using System.IO;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(DataServer))]
public class ArenaUploadController : MonoBehaviour
{
	/// <summary>
	/// Fixed id given to every arena model built here.
	/// </summary>
	private const int testArenaId = 1;
	[SerializeField] private string mockArenaMapName = "DefaultLevel.map";
	[SerializeField] private int mockNumberOfPlayers = 1;

	private void Awake()
	{
	}

	public void UploadDefaultArena()
	{
		ArenaDataModel dataModel = GetDefaultArena().Value;
		Debug.LogError("no longer posible to create an arena");
	}

	public void DeleteDefaultArena()
	{
		ArenaDataModel dataModel = GetDefaultArena().Value;
		Debug.LogError("You can no longer delete a arena");
	}

	/// <summary>
	/// Prints the missing path and returns null when no file exists; otherwise reads the whole file
	/// as bytes.
	/// </summary>
	private ArenaDataModel? GetDefaultArena()
	{
		// With the default name, for example, this is the persistent data path plus
		// "DefaultLevel.map".
		var filePath = Path.Combine(Application.persistentDataPath, mockArenaMapName);

		if (!File.Exists(filePath))
		{
			MonoBehaviour.print("File not found at: " + filePath);
			return null;
		}

		byte[] serializedMapData = File.ReadAllBytes(filePath);
		return new ArenaDataModel(testArenaId, mockArenaMapName, mockNumberOfPlayers, serializedMapData);
	}

	private void CreateArenaSuccess(ArenaDataModel dataModel)
	{
		MonoBehaviour.print("Successfully created and retrieved Arena with id: " + dataModel.arenaId + " and name: " + dataModel.arenaName + " and numberOfPlayers: " + dataModel.numberOfPlayers);
	}

	private void CreateArenaFailure(string message)
	{
		MonoBehaviour.print("Error getting an Arena: " + message);
	}

	private void DeleteArenaSuccess()
	{
		MonoBehaviour.print("Successfullt deleted arena");
	}

	private void DeleteArenaFailure(string message)
	{
		MonoBehaviour.print("Error deleting Arena: " + message);
	}
}
