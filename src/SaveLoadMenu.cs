/*
 * Provides one dialog for saving and loading map files in the application's persistent data
 * folder. Open picks the mode, sets the labels, rebuilds the file list and locks the map camera.
 * Picking an item copies its name into the input field. Action and Delete turn that name into a
 * path, then write, read or delete the file and close the menu or refresh the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SaveLoadMenu : MonoBehaviour 
{
	const int mapFileVersion = 3;

	[SerializeField]
	FieldGroup fieldGroup;

	[SerializeField]
	Text menuLabel;

	[SerializeField]
	Text actionButtonLabel;
	
	[SerializeField]
	InputField nameInput;

	[SerializeField]
	RectTransform listContent;

	[SerializeField]
	SaveLoadItem itemPrefab;

	bool saveMode;
	const string menuTextSave="Save Map";
	const string menuTextLoad="Load Map";
	const string actionButtonTextSave="Save";
	const string actionButtonTextLoad="Load";
	string path;
	/// <summary>
	/// Holds the path computed by the last Action or Delete call, or null if the name was empty.
	/// </summary>
	public string CurrentPath{get {return path;}}
	public void Open (bool saveMode) 
	{
		this.saveMode=saveMode;
		if(saveMode)
		{
			menuLabel.text = menuTextSave;
			actionButtonLabel.text = actionButtonTextSave;
		}
		else
		{
			menuLabel.text = menuTextLoad;
			actionButtonLabel.text = actionButtonTextLoad;
		}
		FillList();
		gameObject.SetActive(true);
		FieldMapCamera.Locked = true;
	}

	public void Close () 
	{
		gameObject.SetActive(false);
		FieldMapCamera.Locked = false;
	}

	public void Action () 
	{
		path = GetSelectedPath();
		if (path == null) 
		{
			return;
		}
		if (saveMode) 
		{
			Save(path);
		}
		else 
		{
			Load(path);
		}
		Close();
	}

	public void Delete () 
	{
		path = GetSelectedPath();
		if (path == null) 
		{
			return;
		}
		if (File.Exists(path)) 
		{
			File.Delete(path);
		}
		nameInput.text=string.Empty;
		FillList();
	}

	public void SelectItem (string name) 
	{
		nameInput.text = name;
	}

	/// <summary>
	/// An empty name gives null, which makes Action and Delete do nothing; otherwise "arena"
	/// becomes persistentDataPath/arena.map.
	/// </summary>
	string GetSelectedPath () 
	{
		string mapName = nameInput.text;
		if (mapName.Length == 0) 
		{
			return null;
		}
		return Path.Combine(Application.persistentDataPath,  mapName + ".map");
	}

	void Save (string path) 
	{
		// FileMode.Create overwrites any existing file with the same name.
		using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create))) 
		{
			fieldGroup.Save(writer);
		}
	}
	void Load (string path) 
	{
		// A missing file only logs an error; Action still closes the menu afterwards.
		if (!File.Exists(path))
		{
			Debug.LogError("File does not exist " + path);
			return;
		}
		using (BinaryReader reader = new BinaryReader(File.OpenRead(path))) 
		{
			fieldGroup.Load(reader, path);
			FieldMapCamera.ValidatePosition();
		}
	}

	void FillList () 
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs.
		for (int i = 0; i < listContent.childCount; i++) 
		{
			Destroy(listContent.GetChild(i).gameObject);
		}
		string[] paths = Directory.GetFiles(Application.persistentDataPath, "*.map");
		Array.Sort(paths);

		for (int i = 0; i < paths.Length; i++) 
		{
			// The "*.map" search pattern can also match longer extensions that begin with .map, so
			// the suffix is checked again.
			if(!paths[i].EndsWith(".map"))
			{
				continue;
			}
			SaveLoadItem item = Instantiate(itemPrefab);
			item.Menu = this;
			item.MapName = Path.GetFileNameWithoutExtension(paths[i]);
			item.transform.SetParent(listContent, false);
		}
	}
}
