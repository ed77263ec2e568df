/*
 * Builds the map editor scene in code with SceneBuilder and passes references between components
 * by member name through SceneBuilder.Set. Build creates the shared FieldGroup first, because the
 * game camera rig, the brush editor, both menus, the controller and the main-game container all
 * receive that same instance. Controls and SaveLoad return the FieldMapEditor and SaveLoadMenu,
 * and Build then hands these to the new-map menu and the EditorController. Button and Dropdown
 * create a control under a parent and attach its listener. scene.Activate is the last call, after
 * all wiring is done.
 */
using System.Collections.Generic;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The map editor: the field and its containers, the editor camera looking down on the map and the
/// game camera rig, the brush controls, the new-map and save/load menus, the controls' handle and the
/// arena upload panel.
/// </summary>
public static class MapEditorScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        scene.Object<EventSystem>("EventSystem");
        // Loaded once and given to both dependency containers; Resources.Load gives null if no
        // WorldData asset exists under Resources.
        var worldData = Resources.Load<WorldData>("WorldData");
        // This must come before GameCamera, which takes the field group as an argument.
        var fieldGroup = Field(scene);
        var rig = GameCamera(scene, fieldGroup);
        var editorCamera = scene.Object<Camera>("EditorCamera");
        // A 90 degree pitch about X turns the camera's forward (0,0,1) into (0,-1,0), so it looks
        // straight down on the map.
        editorCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        var container = scene.Object<DependenciesContainerMainGame>("DependenciesContainerMainGame");
        SceneBuilder.Set(container, "worldData", worldData);
        SceneBuilder.Set(container, "fieldGroup", fieldGroup);
        // The main-game container gets the editor camera here, not the rig's camera.
        SceneBuilder.Set(container, "mainCamera", editorCamera);
        SceneBuilder.Set(scene.Object<DependenciesContainerEditor>("DependenciesContainerEditor"), "worldData", worldData);

        var ui = scene.Object("EditorUI").transform;
        var editor = Controls(scene, ui, fieldGroup);
        var saveLoad = SaveLoad(scene, ui, fieldGroup);
        var newMap = scene.Object<NewMapMenu>("NewMapMenu", ui);
        // Only the menu is hidden. NewMapButton is parented to ui, so it stays visible, while the
        // size and close buttons are parented to the menu and hide with it.
        scene.Inactive(newMap.gameObject);
        SceneBuilder.Set(newMap, "fieldGroup", fieldGroup);
        SceneBuilder.Set(newMap, "fieldMapEditor", editor);
        Button("NewMapButton", scene, ui, newMap.Open);
        Button("SmallMapButton", scene, newMap.transform, newMap.CreateSmallMap);
        Button("MediumMapButton", scene, newMap.transform, newMap.CreateMediumMap);
        Button("LargeMapButton", scene, newMap.transform, newMap.CreateLargeMap);
        Button("NewMapCloseButton", scene, newMap.transform, newMap.Close);

        var controller = scene.Object<EditorController>("EditorController");
        SceneBuilder.Set(controller, "fieldMapEditor", editor);
        SceneBuilder.Set(controller, "saveLoadMenu", saveLoad);
        SceneBuilder.Set(controller, "fieldGroup", fieldGroup);
        // The controller gets the GameObjects of both cameras; SwitchCamera on the
        // GameCameraToggle picks between them.
        SceneBuilder.Set(controller, "editorCamera", editorCamera.gameObject);
        SceneBuilder.Set(controller, "gameCamera", rig.Camera.gameObject);
        Button("SaveDefaultButton", scene, ui, controller.SaveDefaultLevel);
        Button("LoadDefaultButton", scene, ui, controller.LoadDefaultLevel);
        // Toggle.onValueChanged passes the new bool, so each handler here takes a bool.
        scene.Object<Toggle>("GameCameraToggle", ui).onValueChanged.AddListener(controller.SwitchCamera);
        scene.Object<Toggle>("VisibilityToggle", ui).onValueChanged.AddListener(controller.SwitchVisibility);

        // ArenaDataServer, ArenaUploadGUI and ArenaUploadController all sit on the one ArenaUpload
        // object, and the GUI gets the controller as its "controller".
        var upload = scene.Object<ArenaDataServer>("ArenaUpload", ui).gameObject.AddComponent<ArenaUploadGUI>();
        SceneBuilder.Set(upload, "controller", upload.gameObject.AddComponent<ArenaUploadController>());
        Button("UploadArenaButton", scene, upload.transform, upload.UploadDefaultArena);
        Button("DeleteArenaButton", scene, upload.transform, upload.DeleteDefaultArena);
        scene.Activate();
    }

    /// <summary>
    /// The field group with its prefabs: a field, its label (text, highlight, loot highlight), a
    /// chunk, a resource pile and two props. Loot piles go on four spots around a field's centre.
    /// </summary>
    internal static FieldGroup Field(SceneBuilder scene)
    {
        var fieldGroup = scene.Object<FieldGroup>("FieldGroup");
        SceneBuilder.Set(fieldGroup, "fieldPrefab", EngineHost.Asset(() =>
        {
            var field = new GameObject("Field").AddComponent<Field>();
            field.maxAmountOfNeededClicks = 3;
            // The inner Set gives the FieldLootSpawnOffset its four offsets, half a unit along +x,
            // -x, +z and -z, and returns it; the outer Set then assigns it to the field.
            SceneBuilder.Set(field, "spawnPoints", SceneBuilder.Set(new FieldLootSpawnOffset(), "spawnPoints",
                new[] { new Vector3(0.5f, 0, 0), new Vector3(-0.5f, 0, 0), new Vector3(0, 0, 0.5f), new Vector3(0, 0, -0.5f) }));
            // Six road flags, all false; Set returns the field, which becomes the prefab.
            return SceneBuilder.Set(field, "roads", new bool[6]);
        }));
        SceneBuilder.Set(fieldGroup, "fieldLabelPrefab", EngineHost.Asset(() =>
        {
            var label = new GameObject("Label").AddComponent<RectTransform>();
            label.gameObject.AddComponent<Text>();
            // SetParent with false keeps each child's local transform, so it lines up with the
            // label rather than staying at its world position.
            new GameObject("Highlight").AddComponent<Image>().transform.SetParent(label, false);
            new GameObject("LootHighlight").AddComponent<Image>().transform.SetParent(label, false);
            return label;
        }));
        // The chunk prefab carries its own resource pile prefab, assigned through the nested Set.
        SceneBuilder.Set(fieldGroup, "chunkPrefab", EngineHost.Asset(() => SceneBuilder.Set(new GameObject("Chunk").AddComponent<FieldGroupChunk>(),
            "resourcePoolPrefab", new GameObject("ResourcePile").AddComponent<ResourcePool>())));
        // Both props are created inside one Asset call and stored as a single array.
        var props = EngineHost.Asset(() => new[] { new GameObject("Rock").AddComponent<FieldProp>(), new GameObject("Wreck").AddComponent<FieldProp>() });
        SceneBuilder.Set(fieldGroup, "fieldPropContainer", SceneBuilder.Set(new FieldPropContainer(), "props", props));
        return fieldGroup;
    }

    /// <summary>
    /// The battle's camera rig (swivel, stick, camera), shown instead of the editor camera on demand;
    /// zoomed out it looks straight down on the small map from 700 units up.
    /// </summary>
    internal static FieldMapCamera GameCamera(SceneBuilder scene, FieldGroup fieldGroup)
    {
        var rig = scene.Object<FieldMapCamera>("GameCamera");
        // The rig's starting point over the map; the camera hangs below it through the Swivel and
        // Stick children.
        rig.transform.position = new Vector3(180f, 0f, 105f);
        SceneBuilder.Set(rig, "stickMinZoom", -700f);
        // The inner call runs first, so the hierarchy is GameCamera, then Swivel, then Stick, then
        // Camera.
        var stick = scene.Object("Stick", scene.Object("Swivel", rig.transform).transform);
        SceneBuilder.Set(rig, "camera", scene.Object<Camera>("Camera", stick.transform));
        // There are three fixed zoom steps, from 1 down to 0, and useZoomLevels turns them on.
        SceneBuilder.Set(rig, "zoomLevels", new[] { 1f, 0.5f, 0f });
        SceneBuilder.Set(rig, "useZoomLevels", true);
        // The rotation input's CantRunWhile list is empty. The zoom input, set below, lists the
        // rotation input in its own, so this relation runs only one way.
        var rotation = SceneBuilder.Set(rig.gameObject.AddComponent<LineRotationInput>(), "CantRunWhile", new TouchInput[0]);
        // Set returns its target, so both limits, 20 and 10 per degree, are set on the rotation
        // input in one chain.
        SceneBuilder.Set(SceneBuilder.Set(rotation, "maxMovementPerDegree", 20f), "maxProgressMovementPerDegree", 10f);
        SceneBuilder.Set(rig, "rotationInput", rotation);
        SceneBuilder.Set(rig, "zoomInput", SceneBuilder.Set(rig.gameObject.AddComponent<OppositeDirectionsInput>(), "CantRunWhile", new TouchInput[] { rotation }));
        SceneBuilder.Set(rig, "fieldGroup", fieldGroup);
        // This is a separate child of the rig, not part of the Swivel/Stick chain.
        SceneBuilder.Set(rig, "healthBarRotation", scene.Object("HealthBarRotation", rig.transform).transform);
        return rig;
    }

    /// <summary>
    /// The brush controls; each calls the editor method it is named after. The handle above them
    /// shows them with a swipe up and hides them with a swipe down.
    /// </summary>
    private static FieldMapEditor Controls(SceneBuilder scene, Transform ui, FieldGroup fieldGroup)
    {
        var editor = scene.Object<FieldMapEditor>("FieldMapEditor");
        SceneBuilder.Set(editor, "fieldGroup", fieldGroup);
        SceneBuilder.Set(editor, "terrainMaterial", new Material { name = "Terrain" });
        SceneBuilder.Set(editor, "editorMockUnit", EngineHost.Asset(() => new GameObject("MockUnit").AddComponent<EditorMockUnit>()));
        var panel = scene.Object("Controls", ui).transform;
        // Each name becomes a "<name>Toggle" under the panel whose bool goes to the paired editor
        // setter; the Grid toggle calls ShowGrid.
        var toggles = new (string, UnityAction<bool>)[]
        {
            ("Terrain", editor.SetApplyVariationTerrain), ("SlowTerrain", editor.SetApplySlowTerrain), ("Elevation", editor.SetApplyElevation),
            ("Water", editor.SetApplyWaterLevel), ("Scrap", editor.SetApplyScrapIndex), ("Fuel", editor.SetApplyFuelIndex),
            ("Prop", editor.SetApplyPropLevel), ("PlaceRoad", editor.SetPlaceRoad), ("RemoveRoad", editor.SetRemoveRoad),
            ("SpawnPoint", editor.SetApplySpawnPoint), ("Occupied", editor.SetApplyOccupied), ("Clear", editor.SetApplyClear),
            ("NoContent", editor.SetNotApplyFieldContent), ("Marker", editor.SetUseCustomMarker), ("PlaceUnit", editor.SetPlaceUnit),
            ("RemoveUnit", editor.SetRemoveUnit), ("Grid", editor.ShowGrid), ("FieldId", editor.SetShowFieldId), ("Cost", editor.SetShowFieldCost)
        };
        foreach (var (name, action) in toggles)
        {
            scene.Object<Toggle>(name + "Toggle", panel).onValueChanged.AddListener(action);
        }
        var labels = scene.Object<Toggle>("LabelsToggle", panel);
        // isOn is set before the listener is added, so this starting value does not call
        // SetShowLabels during the build.
        labels.isOn = true;
        labels.onValueChanged.AddListener(editor.SetShowLabels);
        var sliders = new (string, UnityAction<float>)[]
        {
            ("Elevation", editor.SetElevation), ("Water", editor.SetWaterLevel), ("Scrap", editor.SetScrapIndex), ("Fuel", editor.SetFuelIndex),
            ("Brush", editor.SetBrushSize), ("PropRotation", editor.SetPropRotation), ("UnitRange", editor.SetMockUnitRange)
        };
        foreach (var (name, action) in sliders)
        {
            var slider = scene.Object<Slider>(name + "Slider", panel);
            // Every slider here, brush size and unit range included, gets 360 as its maximum;
            // Unity's Slider otherwise runs from 0 to 1.
            slider.maxValue = 360f;
            slider.onValueChanged.AddListener(action);
        }
        // Dropdown indices follow the option order: 0 is Ignore, 1 is Yes and 2 is No, passed as
        // the int to the setter.
        Dropdown("RiverMode", scene, panel, editor.SetRiverMode).AddOptions(new List<string> { "Ignore", "Yes", "No" });
        Dropdown("WalledMode", scene, panel, editor.SetWalledMode).AddOptions(new List<string> { "Ignore", "Yes", "No" });
        SceneBuilder.Set(editor, "propDropDown", Dropdown("PropDropdown", scene, panel, editor.SetPropLevel));
        // With a null handler the Dropdown helper adds no listener, so the editor only holds a
        // reference to this dropdown.
        SceneBuilder.Set(editor, "biomeDropDown", Dropdown("BiomeDropdown", scene, panel, null));
        var terrainTypes = Dropdown("TerrainTypeDropdown", scene, panel, null);
        // These two options, index 0 and index 1, are the only ones; no listener is attached.
        terrainTypes.AddOptions(new List<string> { "Default", "Variation" });
        SceneBuilder.Set(editor, "terrainTypeDropdown", terrainTypes);

        var handle = scene.Object<SwipeGestureRecognizerComponentScript>("ControlsHandle", ui);
        var up = new UnityEvent();
        up.AddListener(() => panel.gameObject.SetActive(true));
        var down = new UnityEvent();
        down.AddListener(() => panel.gameObject.SetActive(false));
        // Chained Sets give HandleHandler both events; Up shows the panel and Down hides it. The
        // panel starts active.
        SceneBuilder.Set(SceneBuilder.Set(handle.gameObject.AddComponent<HandleHandler>(), "Up", up), "Down", down);
        return editor;
    }

    /// <summary>
    /// The save/load menu with its name field and list of maps, opened by the editor's save and
    /// load buttons.
    /// </summary>
    private static SaveLoadMenu SaveLoad(SceneBuilder scene, Transform ui, FieldGroup fieldGroup)
    {
        var menu = scene.Object<SaveLoadMenu>("SaveLoadMenu", ui);
        // The menu starts hidden; SaveMapButton and LoadMapButton are parented to ui, so they can
        // open it.
        scene.Inactive(menu.gameObject);
        SceneBuilder.Set(menu, "fieldGroup", fieldGroup);
        SceneBuilder.Set(menu, "menuLabel", scene.Object<Text>("MenuLabel", menu.transform));
        SceneBuilder.Set(menu, "nameInput", scene.Object<InputField>("MapName", menu.transform));
        SceneBuilder.Set(menu, "listContent", scene.Object<RectTransform>("MapList", menu.transform));
        SceneBuilder.Set(menu, "itemPrefab", EngineHost.Asset(() =>
        {
            // Each list entry is a SaveLoadItem with a Name text child.
            var item = new GameObject("MapItem").AddComponent<SaveLoadItem>();
            new GameObject("Name").AddComponent<Text>().transform.SetParent(item.transform, false);
            return item;
        }));
        // The helper returns the button, so its ActionLabel child can be created under it and
        // passed to the menu.
        var action = Button("ActionButton", scene, menu.transform, menu.Action);
        SceneBuilder.Set(menu, "actionButtonLabel", scene.Object<Text>("ActionLabel", action.transform));
        Button("DeleteButton", scene, menu.transform, menu.Delete);
        Button("CloseButton", scene, menu.transform, menu.Close);
        // The same menu serves both modes: true for save, false for load.
        Button("SaveMapButton", scene, ui, () => menu.Open(true));
        Button("LoadMapButton", scene, ui, () => menu.Open(false));
        return menu;
    }

    /// <summary>
    /// Creates the button under the given parent, attaches the click handler and returns the button
    /// for further wiring.
    /// </summary>
    private static Button Button(string name, SceneBuilder scene, Transform parent, UnityAction onClick)
    {
        var button = scene.Object<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    private static Dropdown Dropdown(string name, SceneBuilder scene, Transform parent, UnityAction<int> onChange)
    {
        var dropdown = scene.Object<Dropdown>(name, parent);
        // A null handler is allowed, for dropdowns the editor reads directly instead of being
        // notified.
        if (onChange != null)
        {
            dropdown.onValueChanged.AddListener(onChange);
        }
        return dropdown;
    }
}
