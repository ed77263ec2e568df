/*
 * Builds the hangar scene in code. It starts with a play-test container and the unit and part
 * models, then adds a camera, the hangar state machine with its audio, and one state object per
 * screen under a shared States parent. Each screen's helper puts its buttons under one UI root and
 * wires their clicks straight to state-machine or state methods; every link is a field assignment
 * through SceneBuilder.Set, which returns the object it set. Helper order matters: the close-up
 * needs the overview state, and the blueprint screen needs the middle pillar that Stands returns.
 */
using System;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The hangar: the state machine with its five screens, the army platforms, the three build stands on
/// their turning rig, the blueprint's part track, the stat panels and the hangar's sounds; the unit
/// and part models are assets. Played on its own, its play-test container logs in the mock user.
/// </summary>
public static class HangarScene
{
    /// <summary>The part models, named as the server names the parts.</summary>
    public static readonly string[] PartNames = { "Crawler", "Plate", "Howitzer", "Strider", "Heavy Plate", "Bulwark", "Autocannon", "Sensor Head", "Siege Engine" };

    public static void Build()
    {
        var scene = new SceneBuilder();
        OverWorldScene.PlaytestContainer(scene);
        scene.Object<EventSystem>("EventSystem");
        // Fills the unit and part model fields of the catalog asset loaded from Resources; the
        // info panels below load the same asset.
        Models();

        var container = scene.Object<DependenciesContainerHangar>("DependenciesContainerHangar");
        var camera = scene.Object<Camera>("MainCamera");
        // An orthographic size of 5 shows 10 world units from the bottom of the view to the top,
        // and z = -10 keeps objects at z = 0 in front of the camera.
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        SceneBuilder.Set(container, "mainCamera", camera);

        var hsm = scene.Object<HangarStateMachine>("Hangar");
        // The audio controller sits under the container and gets the HangarArmyStructure read off
        // the Hangar object with GetComponent.
        SceneBuilder.Set(container, "hangarAudioController", Audio(scene, container.transform, hsm.GetComponent<HangarArmyStructure>()));
        var states = scene.Object("States", hsm.transform).transform;
        // Every state made by State below is parented under this object, which the state machine
        // receives as StateContainer.
        SceneBuilder.Set(hsm, "StateContainer", states);
        // This one Animator is given to all five states as buildInspectCameraAnimator.
        var cameraAnimator = scene.Object<Animator>("CameraRig");
        var ui = scene.Object("UI").transform;

        // Creates a T under States, points it at the state machine, and gives it its music
        // location and the shared camera animator. It returns the state typed as T because Set
        // hands back the object it set.
        T State<T>(string name, int musicLocation) where T : HangarState
        {
            var state = scene.Object<T>(name, states);
            SceneBuilder.Set(state, "hangarStateMachine", hsm);
            SceneBuilder.Set(state, "musicLocation", musicLocation);
            return SceneBuilder.Set(state, "buildInspectCameraAnimator", cameraAnimator);
        }
        // Music locations are 0 for Overview, 1 for CloseUp, 2 for Build and 3 for Blueprint;
        // Transition reuses 0.
        var overview = State<OverviewHangarState>("Overview", 0);
        Overview(scene, overview, hsm.transform, ui);
        // CloseUp is built after Overview because its AddUnit button calls the overview state.
        CloseUp(scene, State<CloseUpHangarState>("CloseUp", 1), hsm, overview, ui);
        var build = State<BuildHangarState>("Build", 2);
        // Stands returns the middle pillar, which Blueprint lowers and also uses to reach the
        // rig's Animator.
        var stands = Stands(scene, build, hsm, ui);
        Blueprint(scene, State<BlueprintHangarState>("Blueprint", 3), hsm, stands, ui);
        // The transition state gets only the common fields and no screen of its own.
        State<TransitionHangarState>("Transition", 0);
        scene.Activate();
    }

    /// <summary>
    /// The unit models (a visualizer with ten part places, and an animator) and one model per part,
    /// put into the unit-part catalog; the hero model goes into the hangar's own factions asset.
    /// </summary>
    public static void Models()
    {
        // The catalog is edited in place; its field names join the unit with UnitPrefab, as
        // heroUnitPrefab or cavalryUnitPrefab.
        var catalog = Resources.Load<UnitPartScriptebleObject>("UnitPartScriptebleObject");
        foreach (string unit in new[] { "hero", "constructor", "infantry", "enhancer", "artillery", "cavalry" })
            SceneBuilder.Set(catalog, unit + "UnitPrefab", EngineHost.Asset(() =>
            {
                // A foreach variable is a fresh copy on each pass, so each factory uses its own
                // unit's name whenever it runs.
                var model = new GameObject(unit + "Unit");
                model.AddComponent<Animator>();
                var visualizer = model.AddComponent<UnitVisualizer>();
                // Ten empty children, each set into the visualizer field named after it plus
                // Location, as mountL2Location; no meshes are attached.
                foreach (string place in new[] { "engine", "chassis", "torso", "arms", "mountL2", "mountL1", "mountC", "mountR1", "mountR2", "head" })
                {
                    var placeholder = new GameObject(place);
                    placeholder.transform.SetParent(model.transform, false);
                    SceneBuilder.Set(visualizer, place + "Location", placeholder);
                }
                return model;
            }));
        // ConvertAll keeps PartNames order, so the nine entries run from the Crawler at index 0 to
        // the Siege Engine at index 8.
        SceneBuilder.Set(catalog, "unitPartPrefabs", Array.ConvertAll(PartNames, name => EngineHost.Asset(() =>
        {
            var part = new GameObject(name);
            // Each part has one child named after it with an _LOD1 suffix, as Plate_LOD1, holding
            // a MeshRenderer with no mesh.
            var model = new GameObject(name + "_LOD1").AddComponent<MeshRenderer>();
            model.transform.SetParent(part.transform, false);
            return part;
        })));
    }

    private static BuildInspectAudioController Audio(SceneBuilder scene, Transform parent, HangarArmyStructure armies)
    {
        var audio = scene.Object<BuildInspectAudioController>("HangarAudio", parent);
        // This makes twenty-five emitters, each a child object named after the controller field it
        // fills, as platformLeft or conveyerCreate.
        foreach (string sound in new[] { "music", "platformRight", "platformLeft", "motor", "gotoBuild", "gotoInspect", "zoomIn", "buy", "create",
            "play", "returnButton", "save", "saveCancel", "saveProceed", "editFromCreate", "createUnit", "engine", "cannon", "head", "arms",
            "chassis", "torso", "conveyer", "itemselect", "conveyerCreate" })
            SceneBuilder.Set(audio, sound, scene.Object<StudioEventEmitter>(sound, audio.transform));
        SceneBuilder.Set(audio, "armyInfo", armies);
        // FromJsonOverwrite replaces only the fields named in the JSON, so the emitters and
        // armyInfo set above stay. musicParameters gets two entries: minimalAmount 0 with
        // parameter 0, and minimalAmount 10 with parameter 1.
        JsonUtility.FromJsonOverwrite("{\"musicParameters\":[{\"minimalAmount\":0,\"parameter\":0},{\"minimalAmount\":10,\"parameter\":1}]}", audio);
        return audio;
    }

    /// <summary>A UI button whose animator slides it in and out of the screen.</summary>
    private static GameObject Button(SceneBuilder scene, string name, Transform parent, UnityAction action = null)
    {
        // The method returns the GameObject because the state fields it is stored in take
        // GameObjects. With no action the button gets no listener, as with profileButton.
        var button = scene.Object<Button>(name, parent);
        button.gameObject.AddComponent<Animator>();
        if (action != null) button.onClick.AddListener(action);
        return button.gameObject;
    }

    /// <summary>
    /// The stat panel: a title and, per stat, its value (named after the panel and the stat, as
    /// CloseUpInfoAttack) with the old and the new bar.
    /// </summary>
    private static UnitStatsToInfoPanel InfoPanel(SceneBuilder scene, string name, Transform parent)
    {
        var panel = scene.Object<UnitStatsToInfoPanel>(name, parent);
        panel.gameObject.AddComponent<Animator>();
        SceneBuilder.Set(panel, "titel", scene.Object<TextMeshProUGUI>(name + "Title", panel.transform));
        SceneBuilder.Set(panel, "unitPartScriptebleObject", Resources.Load<UnitPartScriptebleObject>("UnitPartScriptebleObject"));
        foreach (string stat in new[] { "attack", "range", "attackSpeed", "damagePerSecond", "health", "armor", "speed", "vision", "weight",
            "buildCost", "scrapCost", "uraniumCost", "fuelCost" })
        {
            var stats = scene.Object<StatsInfoPanel>(stat, panel.transform);
            // The value text's name joins the panel name with the stat capitalised: panel
            // BuildInfo and stat damagePerSecond give BuildInfoDamagePerSecond.
            SceneBuilder.Set(stats, "valueField", scene.Object<TextMeshProUGUI>(name + char.ToUpper(stat[0]) + stat.Substring(1), stats.transform));
            // The bars are named OldBar and NewBar under every stat; only the value texts have
            // unique names.
            SceneBuilder.Set(stats, "oldValueBar", scene.Object<Image>("OldBar", stats.transform));
            SceneBuilder.Set(stats, "newValueBar", scene.Object<Image>("NewBar", stats.transform));
            // Each of the thirteen stat strings is used as a field name on UnitStatsToInfoPanel,
            // so it must match a field there.
            SceneBuilder.Set(panel, stat, stats);
        }
        return panel;
    }

    /// <summary>
    /// Six areas, the hero's first: each with its platform (locked and open looks), the army's place
    /// and its indicators; a button zooms into each area and one adds a unit to each slot. Play leads to
    /// the overworld and the store button to the store.
    /// </summary>
    private static void Overview(SceneBuilder scene, OverviewHangarState overview, Transform hangar, Transform ui)
    {
        // These arrays are indexed 0 to 5 by area object, while the buttons below number the areas
        // 1 to 6.
        var positions = new Transform[6];
        var platforms = new Transform[6];
        for (int i = 0; i < 6; i++)
        {
            var area = scene.Object<HangarArea>("Area" + i, hangar);
            // Areas stand 20 units apart along x at z = 30, so Area3 sits at (60, 0, 30).
            area.transform.position = new Vector3(i * 20f, 0f, 30f);
            scene.Object("Locked", area.transform);
            scene.Object("Open", area.transform);
            positions[i] = scene.Object("UnitPosition" + i, area.transform).transform;
            var action = scene.Object("ActionTextures", area.transform).transform;
            var state = scene.Object("StateTextures", area.transform).transform;
            SceneBuilder.Set(area, "actionTexturesParent", action);
            SceneBuilder.Set(area, "stateTextureParent", state);
            // The buy and available textures go under ActionTextures and the other three under
            // StateTextures; each is set into the area field with its own name.
            foreach (string texture in new[] { "buyTexture", "availableTexture" })
                SceneBuilder.Set(area, texture, scene.Object(texture, action).transform);
            foreach (string texture in new[] { "stripedTexture", "lockedTexture", "emblemIconTexture" })
                SceneBuilder.Set(area, texture, scene.Object(texture, state).transform);
            platforms[i] = scene.Object("Platform" + i, area.transform).transform;
            scene.Object("Locked", platforms[i]);
            scene.Object("Open", platforms[i]);
        }
        SceneBuilder.Set(overview, "unitPositions", positions);
        SceneBuilder.Set(overview, "troopPlatforms", platforms);
        for (int i = 1; i <= 6; i++)
        {
            // The lambdas read this value when clicked. After the loop i is 7, so without a
            // per-pass copy every button would pass 7.
            int area = i;
            Button(scene, "ZoomArea" + area, ui, () => overview.ZoomInOnArea(area));
            // There are zoom buttons for areas 1 to 6 but add-unit buttons only for 1 to 5.
            if (area <= 5) Button(scene, "AddUnit" + area, ui, () => overview.AddUnitButton(area));
        }
        var changer = scene.Object<ChangeSceneOverworld>("SceneButtons", ui);
        // The scene adapters are loaded at build time; the lambdas pass them to the changer on
        // click.
        var overWorld = Resources.Load<SceneAdapter>("Scenes/OverWorld");
        var store = Resources.Load<SceneAdapter>("Scenes/Store");
        SceneBuilder.Set(overview, "playButton", Button(scene, "playButton", ui, () => changer.ChangeAndLoadSceneObject(overWorld)));
        SceneBuilder.Set(overview, "storeButton", Button(scene, "storeButton", ui, () => changer.ChangeAndLoadSceneObject(store)));
        SceneBuilder.Set(overview, "profileButton", Button(scene, "profileButton", ui));
        SceneBuilder.Set(overview, "bruutText", scene.Object<Text>("BruutText", ui));

        // Instantiate gives a copy, so the Bruut model goes onto the copy's pairs and not onto the
        // asset that LogInScene.Container fills with the hero model.
        var heroes = UnityEngine.Object.Instantiate(Resources.Load<FactionsData>("FactionsData"));
        var hero = EngineHost.Asset(() => new GameObject("Bruut"));
        // pairs is a private instance field read by reflection. If FactionsData had no field by
        // that name, GetField would yield null and GetValue would throw, stopping the build.
        foreach (object pair in (Array)typeof(FactionsData).GetField("pairs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(heroes))
            SceneBuilder.Set(pair, "prefab", hero);
        SceneBuilder.Set(overview, "factionHeroesHangar", heroes);
    }

    private static void CloseUp(SceneBuilder scene, CloseUpHangarState closeUp, HangarStateMachine hsm, OverviewHangarState overview, Transform ui)
    {
        SceneBuilder.Set(closeUp, "backButton", Button(scene, "CloseUpBack", ui, hsm.BackButton));
        // Edit and Create cast the HangarStateType value to the int that ChangeState takes.
        SceneBuilder.Set(closeUp, "editButton", Button(scene, "Edit", ui, () => hsm.ChangeState((int)HangarStateType.Blueprint)));
        SceneBuilder.Set(closeUp, "createButton", Button(scene, "Create", ui, () => hsm.ChangeState((int)HangarStateType.Build)));
        // The close-up state stores the info panel as its GameObject.
        SceneBuilder.Set(closeUp, "infoPanel", InfoPanel(scene, "CloseUpInfo", ui).gameObject);
        // This binds a parameterless AddUnitButton on the overview state; the button is not kept
        // in any close-up field.
        Button(scene, "AddUnit", ui, overview.AddUnitButton);
    }

    /// <summary>
    /// The build screen and its three stands (artillery left, infantry in the middle, cavalry right)
    /// on a rig whose animator turns them and reports the end of each turn. Returns the middle pillar.
    /// </summary>
    private static Transform Stands(SceneBuilder scene, BuildHangarState build, HangarStateMachine hsm, Transform ui)
    {
        // The rig sits 20 units below the origin, and its Animator gets an Idle state plus one
        // turn state per direction.
        var rig = scene.Object<Animator>("Stands");
        rig.transform.position = new Vector3(0f, -20f, 0f);
        rig.AddState("Idle");
        foreach (var direction in new[] { BotRotations.LEFT, BotRotations.RIGHT })
        {
            // LEFT maps to "Rotate Left" and RIGHT to "Rotate Right". The name is used for the
            // state and passed again as the third argument of the incoming transition.
            string turn = direction == BotRotations.LEFT ? "Rotate Left" : "Rotate Right";
            rig.AddState(turn);
            rig.AddTransition(null, turn, turn);
            // Each turn state gets a transition back to Idle and an EndRotation behaviour that
            // carries its direction.
            rig.AddTransition(turn, "Idle");
            rig.AddBehaviour(turn, SceneBuilder.Set(ScriptableObject.CreateInstance<EndRotation>(), "direction", direction));
        }
        var rotation = rig.gameObject.AddComponent<UnitRotationAnimationHandler>();
        var holders = rig.gameObject.AddComponent<UnitHolderParentManager>();
        var pillars = new Transform[3];
        var stands = new Transform[3];
        string[] pillarNames = { "pillarsLeft", "pillarMid", "pillarRight" };
        string[] types = { "artillery", "infantry", "cavalry" };
        for (int i = 0; i < 3; i++)
        {
            pillars[i] = scene.Object(pillarNames[i], rig.transform).transform;
            // (i - 1) * 5 puts the left pillar at x = -5, the middle at 0 and the right at 5,
            // relative to the rig.
            pillars[i].localPosition = new Vector3((i - 1) * 5f, 0f, 0f);
            SceneBuilder.Set(holders, pillarNames[i], pillars[i]);
            // Each stand sits under its pillar and fills the build state's
            // artilleryPrefabLocation, infantryPrefabLocation or cavalryPrefabLocation.
            stands[i] = scene.Object(types[i] + "Stand", pillars[i]).transform;
            SceneBuilder.Set(build, types[i] + "PrefabLocation", stands[i]);
            var overlay = scene.Object(types[i] + "LockedOverlay", ui);
            // The third locked-text field is named cavelaryLockedText, so the key changes for i ==
            // 2 while the objects keep the cavalry spelling.
            SceneBuilder.Set(build, (i == 2 ? "cavelary" : types[i]) + "LockedText", scene.Object<Text>(types[i] + "Locked", overlay.transform).gameObject);
        }
        SceneBuilder.Set(holders, "holders", stands);
        SceneBuilder.Set(holders, "hangarStateMachine", hsm);
        SceneBuilder.Set(build, "infantryUnlockLevel", 1);
        SceneBuilder.Set(build, "artilleryUnlockLevel", 2);
        SceneBuilder.Set(build, "cavelaryUnlockLevel", 3);
        // This order (infantry, artillery, cavalry) differs from the left-to-right stand order of
        // artillery, infantry, cavalry.
        SceneBuilder.Set(build, "robotSequence", new[] { UnitType.Infantry, UnitType.Artillery, UnitType.Cavalry });
        SceneBuilder.Set(build, "unitRotation", rotation);
        SceneBuilder.Set(build, "switchHandle", scene.Object("SwitchHandle", ui));
        var info = InfoPanel(scene, "BuildInfo", ui);
        SceneBuilder.Set(build, "infoPanel", info.gameObject);
        SceneBuilder.Set(build, "unitStatsToInfoPanel", info);
        SceneBuilder.Set(build, "buildButton", Button(scene, "BuildArmy", ui, build.BuildButton));
        SceneBuilder.Set(build, "backButton", Button(scene, "BuildBack", ui, () => hsm.ChangeState((int)HangarStateType.CloseUp)));
        Button(scene, "NextUnit", ui, build.NextUnit);
        Button(scene, "PreviousUnit", ui, build.PreviousUnit);
        Button(scene, "EditBlueprint", ui, build.EditBlueprint);
        // hsm.ActiveUnit is read when the button is clicked, not when the scene is built.
        Button(scene, "SaveBlueprint", ui, () => hsm.SaveBlueprintUnit(hsm.ActiveUnit));
        // The middle pillar's parent is the rig, so Blueprint can reach the rig's Animator through
        // it.
        return pillars[1];
    }

    /// <summary>
    /// The blueprint screen: a button per part type, the conveyor track the part choices stand on
    /// (dragged sideways), the pillar that sinks while a part is swapped, save and back.
    /// </summary>
    private static void Blueprint(SceneBuilder scene, BlueprintHangarState blueprint, HangarStateMachine hsm, Transform pillar, Transform ui)
    {
        SceneBuilder.Set(blueprint, "saveButton", Button(scene, "Save", ui, blueprint.SaveChanges));
        SceneBuilder.Set(blueprint, "backButton", Button(scene, "BlueprintBack", ui, hsm.BackButton));
        // The create button gets no listener.
        SceneBuilder.Set(blueprint, "createButton", Button(scene, "BlueprintCreate", ui));
        var info = InfoPanel(scene, "BlueprintInfo", ui);
        SceneBuilder.Set(blueprint, "infoPanel", info.gameObject);
        SceneBuilder.Set(blueprint, "unitStatsToInfoPanel", info);
        // The part-type buttons become children of this selection object, which itself has no
        // listener.
        var selection = Button(scene, "PartTypes", ui);
        SceneBuilder.Set(blueprint, "unitTypeSelection", selection);
        // Each pair gives a blueprint field name (the type plus Button, as cannonButton) and the
        // method its click calls; cannon maps to the mount-center selector.
        var partTypes = new (string, UnityAction)[]
        {
            ("engine", blueprint.SetUnitPartTypeEngine), ("torso", blueprint.SetUnitPartTypeTorso), ("chassis", blueprint.SetUnitPartTypeChassis),
            ("arms", blueprint.SetUnitPartTypeArms), ("head", blueprint.SetUnitPartTypeHead), ("cannon", blueprint.SetUnitPartTypeMountCenter),
        };
        foreach (var (type, select) in partTypes)
        {
            var button = scene.Object<Button>(type + "Type", selection.transform);
            button.onClick.AddListener(select);
            SceneBuilder.Set(blueprint, type + "Button", button);
        }
        // The mounts button calls SetUnitPartTypeMount but is not stored in any blueprint field.
        scene.Object<Button>("mountsType", selection.transform).onClick.AddListener(blueprint.SetUnitPartTypeMount);

        // One asset serves all seven placeholder fields. Its MeshCollider uses a 1-by-1 quad in
        // the xy plane, corners at ±0.5, split into triangles 0-1-2 and 0-2-3.
        var choice = EngineHost.Asset(() =>
        {
            var item = new GameObject("PartChoice").AddComponent<UnitpartForBlueprintUI>();
            item.gameObject.AddComponent<MeshCollider>().sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) },
                triangles = new[] { 0, 1, 2, 0, 2, 3 },
            };
            return item;
        });
        // Field names join the type with BlueprintPlaceholderPrefab, as
        // mountCenterBlueprintPlaceholderPrefab.
        foreach (string type in new[] { "engine", "chassis", "torso", "arms", "mountCenter", "mounts", "head" })
            SceneBuilder.Set(blueprint, type + "BlueprintPlaceholderPrefab", choice);

        var track = scene.Inactive(scene.Object("UnitPartsTrack", ui));
        var choices = scene.Object("PartChoices", track.transform).transform;
        var belt = scene.Object<MeshRenderer>("Conveyor", track.transform);
        // The controller moves the PartChoices object together with the belt renderer. Its
        // widthPerObject of 1.5 equals the blueprint's distanceBetweenObjects below.
        var row = belt.gameObject.AddComponent<TouchAnimationController>();
        SceneBuilder.Set(row, "movableObjectsI", new System.Collections.Generic.List<GameObject> { choices.gameObject });
        SceneBuilder.Set(row, "meshRenderers", new[] { belt });
        SceneBuilder.Set(row, "widthPerObject", 1.5f);
        SceneBuilder.Set(row, "barWidth", 1f);
        SceneBuilder.Set(row, "movablespeed", 0.01f);
        // The drag input sits on the track and gets the belt's object as childObject.
        var drag = track.AddComponent<TouchAnimationInput>();
        SceneBuilder.Set(drag, "speed", 1f);
        SceneBuilder.Set(drag, "childObject", belt.gameObject);
        SceneBuilder.Set(blueprint, "unitPartsTrack", track);
        SceneBuilder.Set(blueprint, "possibleUnitPartsParent", choices);
        SceneBuilder.Set(blueprint, "distanceBetweenObjects", 1.5f);

        SceneBuilder.Set(blueprint, "shootTime", 1f);
        SceneBuilder.Set(blueprint, "minShootInterval", 2f);
        SceneBuilder.Set(blueprint, "maxShootInterval", 4f);
        SceneBuilder.Set(blueprint, "pillar", pillar);
        // The middle pillar is at local (0, 0, 0), so its lowered local position is (0, -3, 0).
        SceneBuilder.Set(blueprint, "downLocalPosition", pillar.localPosition + Vector3.down * 3f);
        SceneBuilder.Set(blueprint, "animationSpeed", 0.1f);
        SceneBuilder.Set(blueprint, "lerpMaxStopAmount", 0.01f);
        // pillar.parent is the Stands rig, so this is the Animator built in Stands.
        SceneBuilder.Set(blueprint, "platformsAnimator", pillar.parent.GetComponent<Animator>());
    }
}
