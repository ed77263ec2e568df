using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The overworld: the globe with its regions and arenas, the continent selector, its sounds, the
/// settings panel, the social tab, the resource bar and the profile panel; played on its own, its
/// play-test container logs in the mock user.
/// </summary>
public static class OverWorldScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        PlaytestContainer(scene);
        scene.Object<EventSystem>("EventSystem");
        var audio = scene.Object<OverworldAudioController>("OverworldAudio");
        SceneBuilder.Set(audio, "music", scene.Object<StudioEventEmitter>("Music", audio.transform));
        SceneBuilder.Set(audio, "selectContinent", scene.Object<StudioEventEmitter>("SelectContinent", audio.transform));
        SceneBuilder.Set(audio, "back", scene.Object<StudioEventEmitter>("Back", audio.transform));
        Globe(scene);
        SettingsPanel(scene);
        SocialTab(scene);
        ResourceBar(scene);
        ProfilePanel(scene);
        scene.Activate();
    }

    /// <summary>
    /// The globe seen by an orthographic camera from -z: one region (North) in the middle; zoomed in,
    /// the region's two arenas stand left and right of the middle. The continent button selects
    /// region 0, whose arena is 1 on the server, and names the lobby as the next scene; ZoomOut leaves an
    /// arena or region; the scene buttons open the hangar, store and editor.
    /// </summary>
    private static void Globe(SceneBuilder scene)
    {
        var camera = scene.Object<Camera>("MainCamera");
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.transform.position = new Vector3(0f, 0f, -10f);

        var world = scene.Object<OverWorldController>("OverWorld");
        var arenaPicker = world.GetComponent<ArenaPicker>();
        var gameController = scene.Object<GameController>("GameController");
        SceneBuilder.Set(arenaPicker, "gameController", gameController);
        SceneBuilder.Set(arenaPicker, "networkManager", world.gameObject.AddComponent<OverWorldNetworkManager>());

        var earth = scene.Object<RegionController>("Earth", world.transform);
        earth.gameObject.AddComponent<EarthInput>();
        var rotator = earth.gameObject.AddComponent<ShowRotation>();
        SceneBuilder.Set(earth, "regionsRoot", earth.gameObject);
        var region = scene.Object<Region>("North", earth.transform);
        region.gameObject.AddComponent<BoxCollider>();
        SceneBuilder.Set(region, "regionName", "North");

        var arenas = scene.Object<ArenaController>("Arenas", world.transform);
        scene.Inactive(arenas.gameObject);
        SceneBuilder.Set(arenas, "background", scene.Object<MeshRenderer>("Background", arenas.transform).gameObject);
        SceneBuilder.Set(arenas.gameObject.AddComponent<RegionInput>(), "overWorldController", world);
        for (int i = 0; i < 2; i++)
        {
            var arena = scene.Object<Arena>("Arena" + i, arenas.transform);
            arena.transform.localPosition = new Vector3(i == 0 ? -2f : 2f, 0f, 0f);
            arena.gameObject.AddComponent<BoxCollider>();
        }
        SceneBuilder.Set(world, "regionController", earth);
        SceneBuilder.Set(world, "arenaController", arenas);
        SceneBuilder.Set(world, "regionInvisiblePosition", new Vector3(0f, -100f, 0f));

        var selector = scene.Object<RegionSelector>("RegionSelector");
        SceneBuilder.Set(selector, "rotator", rotator);
        SceneBuilder.Set(selector, "regionIds", new[] { 1 });
        SceneBuilder.Set(selector, "regionRotations", new[] { new Vector3(0f, 90f, 0f) });
        var sceneList = Resources.Load<SceneAsyncChangerScriptebleObject>("SceneAsyncChangerScriptebleObject");
        var lobby = Resources.Load<SceneAdapter>("Scenes/ArenaLobby");
        var continent = scene.Object<Button>("Continent0");
        continent.onClick.AddListener(() => sceneList.ChangeNextSceneObject(lobby));
        continent.onClick.AddListener(() => selector.SelectRegion(0));
        scene.Object<Button>("ZoomOut").onClick.AddListener(world.ZoomOut);

        var changer = scene.Object<ChangeSceneOverworld>("SceneButtons");
        foreach (string sceneName in new[] { "Hangar", "Store", "MapEditor" })
        {
            var adapter = Resources.Load<SceneAdapter>("Scenes/" + sceneName);
            scene.Object<Button>(sceneName, changer.transform).onClick.AddListener(() => changer.ChangeAndLoadSceneObject(adapter));
        }
    }

    /// <summary>
    /// A switched-off container, with pop-ups, that PlaytestController uses when no container of the game is in use.
    /// </summary>
    public static void PlaytestContainer(SceneBuilder scene)
    {
        var mock = LogInScene.Container(scene.Inactive(scene.Object("MockDependenciesContainer")));
        LogInScene.PopUps(scene, mock.transform);
        SceneBuilder.Set(scene.Object<PlaytestController>("PlaytestController"), "mockDependenciesContainer", mock);
    }

    /// <summary>
    /// The player's fuel, scrap and uranium with the change of each.
    /// </summary>
    public static void ResourceBar(SceneBuilder scene)
    {
        var bar = scene.Object<ResourcesGUI>("ResourceBar");
        foreach (string resource in new[] { "fuel", "scrap", "uranium" })
        {
            SceneBuilder.Set(bar, resource + "Text", scene.Object<TextMeshProUGUI>(resource + "Text", bar.transform));
            SceneBuilder.Set(bar, resource + "ChangeText", scene.Object<TextMeshProUGUI>(resource + "ChangeText", bar.transform));
        }
    }

    /// <summary>
    /// The profile panel: name, faction icon, elite title and prestige stats; the Profile button opens it.
    /// </summary>
    private static void ProfilePanel(SceneBuilder scene)
    {
        var panel = scene.Inactive(scene.Object("ProfilePanel"));
        scene.Object<Button>("Profile").onClick.AddListener(() => panel.SetActive(true));
        var profile = panel.AddComponent<ProfileUI>();
        SceneBuilder.Set(profile, "heroIcon", scene.Object<Image>("HeroIcon", panel.transform));
        SceneBuilder.Set(profile, "title", scene.Object<TextMeshProUGUI>("EliteTitle", panel.transform));
        var info = panel.AddComponent<UserInfoGUI>();
        SceneBuilder.Set(info, "uiName", new[] { scene.Object<Text>("PlayerName", panel.transform) });
        SceneBuilder.Set(info, "uiProfileImage", new Image[0]);
        var stats = panel.AddComponent<PrestigeStatsGUI>();
        foreach (string field in new[] { "bruutsDestroyedText", "arenaPlayedText", "SquadsDestroyedText", "progressText" })
            SceneBuilder.Set(stats, field, scene.Object<Text>(field, panel.transform));
        SceneBuilder.Set(stats, "progressBar", scene.Object<Image>("ProgressBar", panel.transform));
    }

    /// <summary>
    /// The social tab, dragged sideways between its closed and open borders.
    /// </summary>
    internal static RectTransform SocialTab(SceneBuilder scene)
    {
        var closed = scene.Object<RectTransform>("SocialTabClosed");
        closed.position = new Vector3(0f, 300f, 0f);
        var open = scene.Object<RectTransform>("SocialTabOpen");
        open.position = new Vector3(400f, 300f, 0f);
        var tab = scene.Object<RectTransform>("SocialTab");
        tab.position = closed.position;
        var drag = tab.gameObject.AddComponent<UIDrag>();
        SceneBuilder.Set(drag, "startBorder", closed);
        SceneBuilder.Set(drag, "endBorder", open);
        var mover = tab.gameObject.AddComponent<SocialTabMover>();
        SceneBuilder.Set(mover, "minSpeed", 300f);
        SceneBuilder.Set(mover, "speedDuration", 1000f);
        return tab;
    }

    /// <summary>
    /// The switches for music, ambient sound, sound effects and vibration (on, as the settings start),
    /// each clicking on or off; the vibration switch shows its state with its own images.
    /// </summary>
    public static void SettingsPanel(SceneBuilder scene)
    {
        var panel = scene.Object("SettingsPanel");
        var sounds = panel.AddComponent<SettingsAudioController>();
        SceneBuilder.Set(sounds, "switchOn", scene.Object<StudioEventEmitter>("SwitchOn", panel.transform));
        SceneBuilder.Set(sounds, "switchOff", scene.Object<StudioEventEmitter>("SwitchOff", panel.transform));
        string[] audioSettings = { "MusicToggle", "SoundFXToggle", "AmbientToggle" };
        for (int i = 0; i < audioSettings.Length; i++)
        {
            var toggle = SceneBuilder.Set(scene.Object<Toggle>(audioSettings[i], panel.transform), "m_IsOn", true);
            var button = toggle.gameObject.AddComponent<AudioSettingsButton>();
            SceneBuilder.Set(button, "toggle", toggle);
            SceneBuilder.Set(button, "whileOn", scene.Object<Image>("On", toggle.transform));
            SceneBuilder.Set(button, "whileOff", scene.Object<Image>("Off", toggle.transform));
            var settingType = typeof(AudioSettingsButton).GetNestedType("AudioSettings", System.Reflection.BindingFlags.NonPublic);
            SceneBuilder.Set(button, "settingType", System.Enum.ToObject(settingType, i));
            toggle.onValueChanged.AddListener(sounds.Switch);
        }
        var vibration = SceneBuilder.Set(scene.Object<Toggle>("VibrationToggle", panel.transform), "m_IsOn", true);
        SceneBuilder.Set(vibration.gameObject.AddComponent<VibrationToggle>(), "toggle", vibration);
        vibration.onValueChanged.AddListener(sounds.Switch);
        var images = SceneBuilder.Set(vibration.gameObject.AddComponent<SwitchImageHandler>(), "toggle", vibration);
        SceneBuilder.Set(images, "on", scene.Object<Image>("On", vibration.transform));
        SceneBuilder.Set(images, "off", scene.Object<Image>("Off", vibration.transform));
    }
}
