/*
 * Builds the battle scene. It starts with the play-test container and unit models, then the field
 * and camera rig from MapEditorScene, then a DependenciesContainerMainGame that collects the
 * audio, game mode manager, overlay, field actions and squad dock. Prefab helpers assemble the
 * player object, with its army, hero, constructor and harvester, each built on a Squat base with
 * loot parts. Emitters fills every private StudioEventEmitter field by reflection, and reflection
 * also reaches private nested types to build canvas lists and sound sets.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The battle: the field and its camera rig, the battle's container, audio, field action menu,
/// overlay, squad dock and social tab. The players' objects come from the network manager the lobby leaves
/// running, which spawns PlayerPrefab for each connection.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        OverWorldScene.PlaytestContainer(scene);
        // Fills the shared unit-part catalog with unit and part models, as the hangar scene does.
        HangarScene.Models();
        scene.Object<EventSystem>("EventSystem");
        var fieldGroup = MapEditorScene.Field(scene);
        var rig = MapEditorScene.GameCamera(scene, fieldGroup);
        // Tagging the rig's camera MainCamera makes Camera.main return it.
        rig.Camera.gameObject.tag = "MainCamera";
        var container = scene.Object<DependenciesContainerMainGame>("DependenciesContainerMainGame");
        SceneBuilder.Set(container, "worldData", Resources.Load<WorldData>("WorldData"));
        SceneBuilder.Set(container, "fieldGroup", fieldGroup);
        SceneBuilder.Set(container, "mainCamera", rig.Camera);
        SceneBuilder.Set(container, "fieldMapCamera", rig);
        // Emitters fills the audio controller's private emitter fields before the rig is set on
        // it.
        var audio = Emitters(scene.Object<MainGameAudioController>("MainGameAudio"));
        SceneBuilder.Set(audio, "camera", rig);
        SceneBuilder.Set(container, "audioController", audio);
        // Set returns the manager, so it is created and given the field group in one step.
        var gameModeManager = SceneBuilder.Set(scene.Object<GameModeManager>("GameModeManager"), "fieldGroup", fieldGroup);
        SceneBuilder.Set(container, "gameModeManager", gameModeManager);
        scene.Object<Button>("GiveUp").onClick.AddListener(gameModeManager.LeaveGamePopup);
        var overlay = scene.Object<OverlayHandler>("Overlay");
        // UIScreens creates the canvas children, such as BoostingCanvas, so it must run before the
        // Find below, which would otherwise return null.
        UIScreens(scene, overlay.gameObject, rig);
        SceneBuilder.Set(container, "overlayHandler", overlay);
        scene.Object<Button>("StartBoost", overlay.transform).onClick.AddListener(overlay.StartBoosting);
        scene.Object<Button>("StopBoost", overlay.transform.Find("BoostingCanvas")).onClick.AddListener(overlay.StopBoosting);
        var actions = scene.Object<FieldActionsGUI>("FieldActions");
        // The button prefab carries a Button and a child Text.
        SceneBuilder.Set(actions, "fieldActionButtonPrefab", EngineHost.Asset(() =>
        {
            var button = new GameObject("FieldActionButton").AddComponent<FieldActionButton>();
            button.gameObject.AddComponent<Button>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(button.transform, false);
            return button;
        }));
        SceneBuilder.Set(container, "fieldActionsGUI", actions);
        SceneBuilder.Set(container, "squadDock", SquadDock(scene));
        var stats = scene.Object<ArmyStatsGUI>("ArmyStats");
        SceneBuilder.Set(stats, "healthText", scene.Object<Text>("ArmyHealth", stats.transform));
        SceneBuilder.Set(stats, "healthBar", scene.Object<Image>("ArmyHealthBar", stats.transform));
        // fuseImages gets an array holding a single image.
        SceneBuilder.Set(stats, "fuseImages", new[] { scene.Object<Image>("Fuse", stats.transform) });
        scene.Object<Button>("Focus", stats.transform).onClick.AddListener(stats.FocusArmy);
        // The social tab comes from the overworld builder and gets a drag component added.
        OverWorldScene.SocialTab(scene).gameObject.AddComponent<SocialTabDrag>();
        scene.Activate();
    }

    /// <summary>
    /// The overlay's screens: the main screen's canvases (its Build button opens the build screen)
    /// and the build screen's menus, with Switch and Back on its troop canvas; the map camera holds
    /// still while building. The boosting canvas, with StopBoost, shows while boosting.
    /// </summary>
    private static void UIScreens(SceneBuilder scene, GameObject overlay, FieldMapCamera rig)
    {
        // Translation is a private nested type of CanvasManager. The list is therefore built as
        // List<Translation> through MakeGenericType and filled through the non-generic IList.
        Type translation = typeof(CanvasManager).GetNestedType("Translation", BindingFlags.NonPublic);
        var canvases = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(translation));
        foreach (Canvases canvas in new[] { Canvases.Main, Canvases.Map, Canvases.PlayerHealth, Canvases.NotificationsButton, Canvases.BuildMenu, Canvases.InspectMenu, Canvases.Troop, Canvases.Boosting })
            canvases.Add(SceneBuilder.Set(Activator.CreateInstance(translation, canvas), "canvasGameObject", scene.Object(canvas + "Canvas", overlay.transform)));
        SceneBuilder.Set(overlay.AddComponent<CanvasManager>(), "startTranslations", canvases);
        SceneBuilder.Set(overlay.AddComponent<InputUIDisabler>(), "Input", rig);
        // Each UI state gets its own empty UnityEvent as stateEnter.
        var main = SceneBuilder.Set(overlay.AddComponent<MainUIState>(), "stateEnter", new UnityEvent());
        var build = SceneBuilder.Set(overlay.AddComponent<BuildUIState>(), "stateEnter", new UnityEvent());
        SceneBuilder.Set(build, "cams", new[] { scene.Object("BuildCamera", overlay.transform) });
        // StartingStates lists the main state first, then the build state.
        SceneBuilder.Set(overlay.AddComponent<UIStateMachine>(), "StartingStates", new UIState[] { main, build });
        // These three lookups rely on the canvas names made above; a renamed canvas would make
        // Find return null.
        scene.Object<Button>("Build", overlay.transform.Find("MainCanvas")).onClick.AddListener(main.ActivateBuildCanvas);
        scene.Object<Button>("SwitchMenu", overlay.transform.Find("TroopCanvas")).onClick.AddListener(build.SwitchMenu);
        scene.Object<Button>("BuildBack", overlay.transform.Find("TroopCanvas")).onClick.AddListener(build.DisableBuildCanvas);
    }

    /// <summary>
    /// The dock: six army buttons (the hero's is the first), then the constructor's and the
    /// harvester's, each with its states in the order the first is entered.
    /// </summary>
    private static SquadDock SquadDock(SceneBuilder scene)
    {
        var dock = scene.Object<SquadDock>("SquadDock");
        // The dock's animation parameters are a fresh ScriptableObject instance, not a loaded
        // asset.
        SceneBuilder.Set(dock, "squadDockAnimParams", ScriptableObject.CreateInstance<SquadDockAnimParams>());
        for (int i = 0; i < 6; i++)
        {
            // Every army button gets the same five states: standby, placing, focused, in arena and
            // killed.
            DockButton<ArmySquadButton>(scene, dock, "ArmyButton" + i, typeof(ArmySquadButtonStandbyState), typeof(ArmySquadButtonPlacingState),
                typeof(ArmySquadButtonFocusedState), typeof(ArmySquadButtonInArenaState), typeof(ArmySquadButtonKilledState));
        }
        // The constructor's list starts with its focused state; the harvester's starts with its
        // in-arena state.
        DockButton<ConstructorSquadButton>(scene, dock, "ConstructorButton", typeof(ConstructorSquadButtonFocusedState),
            typeof(ConstructorSquadButtonInArenaState), typeof(ConstructorSquadButtonKilledState));
        DockButton<HarvesterSquadButton>(scene, dock, "HarvesterButton", typeof(HarvesterSquadButtonInArenaState),
            typeof(HarvesterSquadButtonFocusedState), typeof(HarvesterSquadButtonKilledState));
        return dock;
    }

    private static void DockButton<T>(SceneBuilder scene, SquadDock dock, string name, params Type[] states) where T : SquadButton
    {
        var button = scene.Object<T>(name, dock.transform);
        SceneBuilder.Set(button, "animator", button.gameObject.AddComponent<Animator>());
        SceneBuilder.Set(button, "icon", scene.Object<Image>(name + "Icon", button.transform));
        SceneBuilder.Set(button, "killedButton", scene.Object<Image>(name + "Killed", button.transform));
        // The tap button and the health bar are created but not stored in any field.
        scene.Object<Button>(name + "Tap", button.transform);
        scene.Object<HealthBar>(name + "Health", button.transform);
        var statesRoot = scene.Object(name + "States", button.transform).transform;
        foreach (Type state in states)
        {
            // State components are added to the States child in the order given.
            statesRoot.gameObject.AddComponent(state);
        }
        // The state machine is read off the button with GetComponent and given the States child.
        SceneBuilder.Set(button.GetComponent<SquadButtonStateMachine>(), "statesRoot", statesRoot);
    }

    /// <summary>
    /// A player's object: its army structure with the prefabs it spawns, and the controllers and
    /// input it requires.
    /// </summary>
    public static GameObject PlayerPrefab() => EngineHost.Asset(() =>
    {
        var player = new GameObject("Player");
        var structure = player.AddComponent<ArmyStructure>();
        SceneBuilder.Set(structure, "armyPrefab", ArmyPrefab());
        SceneBuilder.Set(structure, "heroPrefab", HeroPrefab());
        // The constructor prefab is a bare squat.
        SceneBuilder.Set(structure, "constructorPrefab", Squat<Constructor>("Constructor"));
        var harvester = Squat<Harvester>("Harvester");
        // The four harvester states are components on the harvester's own object, which is why
        // statesObject below is that same GameObject.
        var move = harvester.gameObject.AddComponent<HarvesterMoveState>();
        var stand = harvester.gameObject.AddComponent<HarvesterStandState>();
        var unload = harvester.gameObject.AddComponent<HarvesterReturnHarvestState>();
        var harvest = harvester.gameObject.AddComponent<HarvesterHarvestState>();
        var harvesterAudio = Emitters(harvester.gameObject.AddComponent<HarvesterAudioController>());
        // All four states share one harvester audio controller, whose emitters sit under the
        // harvester.
        foreach (var state in new HarvesterState[] { move, stand, unload, harvest }) SceneBuilder.Set(state, "audioController", harvesterAudio);
        // The move state links to stand, return-harvest and harvest; harvest and return-harvest
        // each link back to move and stand.
        SceneBuilder.Set(SceneBuilder.Set(SceneBuilder.Set(move, "standState", stand), "returnHarvestState", unload), "harvestState", harvest);
        SceneBuilder.Set(SceneBuilder.Set(harvest, "moveState", move), "standState", stand);
        SceneBuilder.Set(SceneBuilder.Set(unload, "moveState", move), "standState", stand);
        var tracks = new GameObject("Tracks");
        tracks.AddComponent<MeshRenderer>();
        tracks.transform.SetParent(harvester.transform, false);
        // HarvesterThreadsMovement is found by name in the assembly that holds HarvesterMoveState
        // and added to the Tracks child, next to its MeshRenderer.
        SceneBuilder.Set(move, "caterpillar", tracks.AddComponent(typeof(HarvesterMoveState).Assembly.GetType("HarvesterThreadsMovement")));
        SceneBuilder.Set(SceneBuilder.Set(harvester, "statesObject", harvester.gameObject), "audioController", harvesterAudio);
        SceneBuilder.Set(structure, "harvesterPrefab", harvester);
        // The network controller prefab is a new object carrying GameNetworkController.
        SceneBuilder.Set(structure, "gameNetworkControllerPrefab", new GameObject("GameNetworkController").AddComponent<GameNetworkController>());
        return player;
    });

    /// <summary>
    /// An army of units: its state machine with the attack and default states, its units' controller,
    /// visuals and sounds (a set per combat unit type), and the unit it is made of.
    /// </summary>
    private static Army ArmyPrefab()
    {
        var army = Squat<UnitArmy>("Army");
        var go = army.gameObject;
        var units = new GameObject("Units");
        units.transform.SetParent(army.transform, false);
        var sounds = Emitters(go.AddComponent<ArmyAudioController>());
        // UnitSounds is private and nested. The array is built with Array.CreateInstance and its
        // entries with Activator.CreateInstance, where true allows a non-public constructor.
        Type soundsType = typeof(ArmyAudioController).GetNestedType("UnitSounds", BindingFlags.NonPublic);
        UnitType[] types = { UnitType.Infantry, UnitType.Artillery, UnitType.Cavalry };
        Array unitSounds = Array.CreateInstance(soundsType, types.Length);
        for (int i = 0; i < types.Length; i++)
            unitSounds.SetValue(SceneBuilder.Set(Emitters(Activator.CreateInstance(soundsType, true), go.transform), "type", types[i]), i);
        SceneBuilder.Set(sounds, "unitSounds", unitSounds);
        var controller = go.AddComponent<ArmyUnitController>();
        SceneBuilder.Set(controller, "audioController", sounds);
        SceneBuilder.Set(controller, "unitsRoot", units);
        SceneBuilder.Set(controller, "unitPrefab", UnitPrefab());
        // The visuals and the controller share the same Units root and audio controller;
        // ArmyVisuals and FieldUnit are read with GetComponent, not added here.
        SceneBuilder.Set(SceneBuilder.Set(go.GetComponent<ArmyVisuals>(), "unitsRoot", units), "audioController", sounds);
        SceneBuilder.Set(go.GetComponent<FieldUnit>(), "unitController", controller);
        go.AddComponent<ArmyInput>();
        go.AddComponent<ArmyDefaultState>();
        go.AddComponent<ArmyAttackState>();
        return army;
    }

    private static Unit UnitPrefab()
    {
        var unit = new GameObject("Unit").AddComponent<Unit>();
        unit.gameObject.AddComponent<UnitPartContainer>();
        var visuals = unit.gameObject.AddComponent<UnitVisuals>();
        unit.gameObject.AddComponent<Animator>();
        // The health bar is a child of the unit; the bullet, muzzle flash and explosion are fresh
        // objects made for this unit.
        var bar = new GameObject("HealthBar").AddComponent<HealthBar>();
        bar.transform.SetParent(unit.transform, false);
        SceneBuilder.Set(visuals, "healthBar", bar);
        SceneBuilder.Set(visuals, "bulletPrefab", new GameObject("Bullet").AddComponent<Bullet>());
        SceneBuilder.Set(visuals, "muzzleFlashPrefab", new GameObject("MuzzleFlash"));
        SceneBuilder.Set(visuals, "explosion", new GameObject("Explosion"));
        // The Gun child is not stored in any field.
        new GameObject("Gun").AddComponent<Gun>().transform.SetParent(unit.transform, false);
        return unit;
    }

    /// <summary>
    /// A hero: its state machine with the attack and default states, its controller with its
    /// faction's sounds, and the unit that carries its faction's model.
    /// </summary>
    private static Hero HeroPrefab()
    {
        var hero = Squat<Hero>("Hero");
        var go = hero.gameObject;
        var sounds = Emitters(go.AddComponent<HeroAudioController>());
        Type soundsType = typeof(HeroAudioController).GetNestedType("HeroSounds", BindingFlags.NonPublic);
        // This holds a single sound set, for the IronCrusade faction only.
        Array heroSounds = Array.CreateInstance(soundsType, 1);
        heroSounds.SetValue(SceneBuilder.Set(Emitters(Activator.CreateInstance(soundsType, true), go.transform), "faction", Faction.IronCrusade), 0);
        SceneBuilder.Set(sounds, "unitSounds", heroSounds);
        var controller = go.AddComponent<HeroUnitController>();
        SceneBuilder.Set(controller, "audioController", sounds);
        // The hero unit is a separate object, not parented to the hero, and serves as the
        // controller's heroUnitPrefab.
        var unit = new GameObject("HeroUnit").AddComponent<HeroUnit>();
        var bar = new GameObject("HealthBar").AddComponent<HealthBar>();
        bar.transform.SetParent(unit.transform, false);
        SceneBuilder.Set(unit, "healthBar", bar);
        SceneBuilder.Set(unit, "bulletPrefab", new GameObject("Bullet").AddComponent<Bullet>());
        SceneBuilder.Set(unit, "muzzleFlashPrefab", new GameObject("MuzzleFlash"));
        SceneBuilder.Set(unit, "animParams", ScriptableObject.CreateInstance<HeroAnimParams>());
        SceneBuilder.Set(controller, "heroUnitPrefab", unit);
        SceneBuilder.Set(go.GetComponent<FieldUnit>(), "unitController", controller);
        SceneBuilder.Set(hero, "explosionPrefab", new GameObject("HeroExplosion"));
        go.AddComponent<ArmyInput>();
        go.AddComponent<ArmyDefaultState>();
        go.AddComponent<ArmyAttackState>();
        return hero;
    }

    /// <summary>
    /// The factions asset with each faction's hero model: its animator, the handler of its
    /// animation's sound events, its body and its gun.
    /// </summary>
    public static FactionsData HeroModels(FactionsData factions)
    {
        // One model asset is shared by every faction pair.
        var model = EngineHost.Asset(() =>
        {
            var go = new GameObject("HeroModel");
            go.AddComponent<Animator>();
            go.AddComponent<HeroInGameAnimationAudioHandler>();
            new GameObject("HeroBody").AddComponent<MeshRenderer>().transform.SetParent(go.transform, false);
            new GameObject("Gun").AddComponent<Gun>().transform.SetParent(go.transform, false);
            return go;
        });
        // Each pair of the passed asset gets the model, and that same asset is returned.
        foreach (object pair in (Array)typeof(FactionsData).GetField("pairs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(factions))
            SceneBuilder.Set(pair, "prefab", model);
        return factions;
    }

    /// <summary>
    /// A squat with the parts every squat has: its network identity, field, sight and loot.
    /// </summary>
    private static T Squat<T>(string name) where T : Squat
    {
        // AddComponent<T> adds the concrete squat type; the loot spawner gets two new pile
        // objects.
        var squat = new GameObject(name).AddComponent<T>();
        var loot = squat.gameObject.AddComponent<LootSpawner>();
        SceneBuilder.Set(SceneBuilder.Set(loot, "lootPile", new GameObject("LootPile")), "uraniumPile", new GameObject("UraniumPile"));
        squat.gameObject.AddComponent<LootStats>();
        // The Body child carries a MeshRenderer with no mesh.
        new GameObject("Body").AddComponent<MeshRenderer>().transform.SetParent(squat.transform, false);
        return squat;
    }

    /// <summary>
    /// Gives each sound field of the object an emitter of its own under the given object.
    /// </summary>
    private static T Emitters<T>(T target, Transform parent = null)
    {
        // With no parent, the target must be a Component because its transform is used. For a
        // plain object such as a sound set, the cast yields null and reading transform throws.
        parent = parent ?? (target as Component).transform;
        // With DeclaredOnly, GetFields returns only the fields a type declares itself, and a base
        // class's private fields never show on a derived type. The loop therefore climbs BaseType
        // until null to reach every level.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields typed exactly StudioEventEmitter are filled; public fields are not
                // matched by NonPublic.
                if (field.FieldType == typeof(StudioEventEmitter))
                {
                    // The emitter object is named after the field, and any value already in the
                    // field is replaced.
                    var emitter = new GameObject(field.Name).AddComponent<StudioEventEmitter>();
                    emitter.transform.SetParent(parent, false);
                    field.SetValue(target, emitter);
                }
            }
        }
        // Returning the target lets callers wrap construction in one call.
        return target;
    }

    /// <summary>
    /// The network manager the lobby leaves running: it makes each connection's player from
    /// PlayerPrefab once the battle scene is loaded.
    /// </summary>
    public static CustomNetworkManager NetworkManager()
    {
        var manager = new GameObject("NetworkManager").AddComponent<CustomNetworkManager>();
        manager.gamePlayerPrefab = PlayerPrefab();
        manager.lobbyPlayerPrefab = EngineHost.Asset(() => new GameObject("LobbyPlayer").AddComponent<LobbyPlayer>());
        // MainScene is the name the battle scene is registered under in GameScenes.
        manager.playScene = "MainScene";
        // This is the same minimum that the arena lobby scene sets on its own manager.
        manager.minPlayers = 2;
        return manager;
    }
}
