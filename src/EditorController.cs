/*
 * Runs the field map editor scene. On start it generates the field group, raises visibility around
 * the first field, turns on edit mode and the edit-mode shader keyword, and activates the editor
 * camera. Levels are saved and loaded as binary files at Path. Each level has a companion file,
 * named by appending "markers" to the path, that holds custom marker field indices. That file is
 * rewritten on save and reread on load, including whenever the field group raises its own saved or
 * loaded events. Camera and visibility switches flip between the editor view and a game-like
 * preview.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class EditorController : MonoBehaviour
{
    [SerializeField] private string tempPath;
    [SerializeField] private bool useTempPath;
    [SerializeField] private FieldMapEditor fieldMapEditor;
    [SerializeField] private SaveLoadMenu saveLoadMenu;
    [SerializeField] private FieldGroup fieldGroup;
    [SerializeField] private GameObject editorCamera;
    [SerializeField] private GameObject gameCamera;
    private const string fieldMapEditModeName = "FIELD_MAP_EDIT_MODE";
    private const string markerName = "markers";

    [SerializeField]
    private bool mockPlayerWhenNull = true;

    /// <summary>
    /// Returns the inspector tempPath when useTempPath is set, otherwise the field groups path from
    /// the Directories settings asset.
    /// </summary>
    public string Path
    {
        get
        {
            if (useTempPath)
            {
                return tempPath;
            }

            return SingletonScriptableObject<Directories>.Instance.FieldGroupsPath;
        }
    }

    private void Awake()
    {
        fieldGroup.Init();

        // Markers are saved only when the menu holds a path, while the load handler passes
        // CurrentPath as is. A null path would become just "markers" after concatenation.
        fieldGroup.OnFieldsSaved += () =>
        {
            if (saveLoadMenu.CurrentPath != null)
            {
                SaveCustomMarkers(saveLoadMenu.CurrentPath);
            }
        };
        fieldGroup.OnFieldsLoaded += () =>
        {
            LoadCustomMarkers(saveLoadMenu.CurrentPath);
        };
    }
    
    void Start()
    {
        StartEditor();
        SwitchCamera(false);
    }

    void StartEditor()
    {
        fieldGroup.gameObject.SetActive(true);
        fieldGroup.Generate();

        // Only when at least one field exists, so an empty group skips the initial visibility
        // raise.
        if (fieldGroup.Fields != null && fieldGroup.Fields.Length > 0)
        {
            fieldGroup.IncreaseVisibility(fieldGroup.GetField(0), 500, true);
        }
        fieldMapEditor.SetEditMode(true);
        Shader.EnableKeyword(fieldMapEditModeName);
    }

    public void SaveDefaultLevel()
    {
        string worldPath = Path;
        // FileMode.Create makes a new file or truncates an existing one, so the whole level is
        // rewritten.
        using (var sw = new BinaryWriter(File.Open(worldPath, FileMode.Create)))
        {
            fieldGroup.Save(sw);
            print("Saved to: " + worldPath);
        }

        // The marker file is written after the level file, next to it. For example, a Path of
        // "a.map" yields "a.mapmarkers".
        SaveCustomMarkers(worldPath);
    }

    public void LoadDefaultLevel(string path)
    {
        fieldGroup.gameObject.SetActive(true);
        // Does the file exist?
        if (!File.Exists(path))
        {
            Debug.LogError("File not found at " + path);
            return;
        }

        // Open file for reading
        using (var sr = new BinaryReader(File.OpenRead(path)))
        {
            fieldGroup.Load(sr, path);
            fieldMapEditor.RefreshEditorFieldLabels();
            // The editor labels and the camera position are refreshed only after Load has replaced
            // the field data.
            FieldMapCamera.ValidatePosition();
        }

        LoadCustomMarkers(path);
    }

    public void LoadDefaultLevel()
    {
        LoadDefaultLevel(Path);
        // Mock units are cleared only by this overload, after the load has finished.
        fieldMapEditor.ClearMockUnits();
    }

    public void SetSaveMode(bool save)
    {

    }

    void SaveCustomMarkers(string path)
    {
        // Appended with no separator. For example, "world.bin" becomes "world.binmarkers".
        path += markerName;
        using (var sw = new BinaryWriter(File.Open(path, FileMode.Create)))
        {
            // The layout is one Int32 count followed by that many Int32 field indices;
            // LoadCustomMarkers reads the same layout back.
            sw.Write(fieldMapEditor.CustomMarkerFieldIndices.Count);
            for (int i = 0; i < fieldMapEditor.CustomMarkerFieldIndices.Count; i++)
            {
                sw.Write(fieldMapEditor.CustomMarkerFieldIndices[i]);
            }

            print("Saved editor markers to: " + path);
        }
    }

    void LoadCustomMarkers(string path)
    {
        path += markerName;
        // With no marker file, the current marker indices are left as they were.
        if (File.Exists(path))
        {
            // Open file for reading
            using (var sr = new BinaryReader(File.OpenRead(path)))
            {
                // A fresh list replaces the old one, so markers from a previous level do not carry
                // over.
                fieldMapEditor.CustomMarkerFieldIndices = new List<int>();
                var customMarkerCount = sr.ReadInt32();
                for (int i = 0; i < customMarkerCount; i++)
                {
                    fieldMapEditor.CustomMarkerFieldIndices.Add(sr.ReadInt32());
                }

                fieldMapEditor.RefreshEditorFieldLabels();

                fieldMapEditor.UpdateCustomMarkers();
            }
        }
    }

    void ButtonAction()
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeNextSceneInt(5);
        DependenciesContainer.Instance.SceneAsyncChanger.LoadSceneWithAll();
    }

    public void SwitchCamera(bool useGameCamera)
    {
        gameCamera.SetActive(useGameCamera);
        // Exactly one camera carries the MainCamera tag at a time, so Camera.main resolves to the
        // active camera.
        gameCamera.tag = useGameCamera ? "MainCamera" : "Untagged";

        editorCamera.SetActive(!useGameCamera);
        editorCamera.tag = useGameCamera ? "Untagged" : "MainCamera";

        // The camera being activated takes the position of the one being left, so the view stays
        // in place across the switch.
        if (useGameCamera)
        {
            gameCamera.transform.position = editorCamera.transform.position;
        }
        else
        {
            editorCamera.transform.position = gameCamera.transform.position;
        }
    }

    public void SwitchVisibility(bool useVisibility)
    {
        // True gives the game-like preview: the edit keyword is off, visibility and shader data
        // are reset, terrain props are hidden and mock units are shown. False restores edit mode,
        // raises visibility on every field and shows the props again.
        if (useVisibility)
        {
            Shader.DisableKeyword(fieldMapEditModeName);
            fieldMapEditor.ResetVisibility();
            fieldGroup.ResetShaderData();
            foreach (Field field in fieldGroup.Fields)
            {
                if (field.HasTerrainProp && field.Prop != null)
                {
                    field.Prop.Hide();
                }
            }
            fieldMapEditor.UpdateMockUnitVisibility(true);
        }
        else
        {
            fieldMapEditor.ResetVisibility();
            Shader.EnableKeyword(fieldMapEditModeName);

            if (fieldGroup.Fields != null && fieldGroup.Fields.Length > 0)
            {
                foreach (Field field in fieldGroup.Fields)
                {
                    field.IncreaseVisibility();
                }
            }

            foreach (Field field in fieldGroup.Fields)
            {
                if (field.HasTerrainProp && field.Prop != null)
                {
                    field.Prop.Show();
                }
            }
        }
    }
}
