using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The battle's jobs, from a match the lobby has started with the other player joined.</summary>
public class BattleTests : IDisposable
{
    /// <summary>
    /// Scene index handed to GameWorld.ChangeScene to open the map editor.
    /// </summary>
    private const int MapEditorScene = 1;
    /// <summary>
    /// Offset coordinates of the two spawn points. The first is where the local constructor starts,
    /// and the second belongs to the other player and is expected to start unexplored.
    /// </summary>
    internal static readonly (int x, int z)[] spawns = { (4, 7), (16, 7) };

    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// Turns offset coordinates (column x, row z) into field coordinates before the lookup. It
    /// returns whatever GetField gives for a position off the map.
    /// </summary>
    internal static Field At(int x, int z) => FieldGroup.Instance.GetField(FieldCoordinates.FromOffsetCoordinates(x, z));

    /// <summary>A finger taps the field where the battle camera shows its centre.</summary>
    internal static void Tap(Field field)
    {
        // Three frames let the tap and the game's reaction to it run before the caller asserts.
        EngineHost.Tap(ScreenPoint(field));
        EngineHost.Frames(3);
    }

    /// <summary>Where the battle camera shows the field's centre on the screen.</summary>
    internal static Vector2 ScreenPoint(Field field)
    {
        Camera camera = DependenciesContainerMainGame.Instance.MainCamera;
        // Moves the field centre into camera space: subtract the camera position, then undo the
        // camera rotation, so z becomes the depth along the view direction.
        Vector3 v = Quaternion.Inverse(camera.transform.rotation) * (field.transform.position - camera.transform.position);
        // Tangent of half the vertical field of view, which is the height of the view at depth 1
        // from centre to edge.
        float tan = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        // Perspective divide to the range -1..1 (x also divided by the aspect ratio), then mapped
        // to 0..1 and scaled to pixels. For example, a field straight ahead (v.x = v.y = 0) lands
        // at (Screen.width/2, Screen.height/2). Only points in front of the camera (v.z > 0) map
        // this way.
        return new Vector2((v.x / (v.z * tan * camera.aspect) + 1f) / 2f * Screen.width, (v.y / (v.z * tan) + 1f) / 2f * Screen.height);
    }

    /// <summary>The other player's structure.</summary>
    internal static ArmyStructure Peer(ArmyStructure local) => UnityEngine.Object.FindObjectsOfType<ArmyStructure>().Single(s => s != local);

    internal static void TapDock(string button)
    {
        // Each dock button is found by its name with Tap appended.
        UIInput.Click(GameObject.Find(button + "Tap"));
        EngineHost.Frames(3);
    }

    /// <summary>
    /// Logs in; arena 1 gets a map saved by the map editor with two spawn points and is picked; then
    /// the map is edited further if asked; the match starts as the lobby leaves it: a host and the other player, changing to the battle
    /// together. Returns the local player's army structure once its squad dock is set up and the camera has zoomed to its start level.
    /// </summary>
    internal static ArmyStructure StartMatch(Action editMap = null)
    {
        GameWorld.Start();
        GameWorld.LogIn();
        GameWorld.ChangeScene(MapEditorScene);
        foreach (var (x, z) in spawns) At(x, z).FieldContent = FieldContent.SpawnPoint;
        // Runs after the spawn points are set and before the save, so its edits end up in the
        // stored map.
        editMap?.Invoke();
        var map = new MemoryStream();
        FieldGroup.Instance.Save(new BinaryWriter(map));
        GameServer.Backend.State.Arenas[0].Data = Convert.ToBase64String(map.ToArray());
        // Success needs no action, while any failure fails the test at once. The wait then allows
        // 100 frames for both the arena and the unit-part interpreter to become ready.
        DependenciesContainer.Instance.GetArena(1, _ => { }, Assert.Fail);
        Assert.True(EngineHost.RunUntil(() => DependenciesContainer.Instance.ArenaIsSet && DependenciesContainer.Instance.UnitPartsInterpeter.Ready, 100));

        // The lobby is registered with an empty setup so LoadScene can find it by name.
        EngineHost.RegisterScene("ArenaLobby", () => { });
        SceneManager.LoadScene("ArenaLobby");
        EngineHost.Frame();
        var manager = MainScene.NetworkManager();
        EngineHost.Frame();
        manager.StartHost();
        EngineHost.AddPeer();
        manager.SceneNetworkChange("MainScene");
        ArmyStructure local = null;
        // The lambda assigns local on every check, so after the wait it holds the structure found.
        // Instance is read with ?. because it is checked before MainScene is up. Up to 300 frames
        // are allowed for input to be enabled and the camera to reach zoom level 1.
        Assert.True(EngineHost.RunUntil(() => (local = DependenciesContainerMainGame.Instance?.LocalArmyStructure) != null && local.GetComponent<PlayerInput2>().enabled
            && FieldMapCamera.instance.ZoomLevel == 1, 300));
        return local;
    }

    [Fact]
    public void TheMatchStartsWithTheMapTheConstructorAndHarvesterAndADockButtonPerSquad()
    {
        ArmyStructure local = StartMatch();

        // The saved editor map holds 21 × 15 = 315 fields.
        Assert.Equal(21 * 15, FieldGroup.Instance.Fields.Length);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ArmyStructure>().Length);
        Assert.Same(At(spawns[0].x, spawns[0].z), local.Constructor.CurrentField);
        Assert.Same(local.Constructor, local.Constructor.CurrentField.Squat);
        // The harvester starts on a field next to the constructor, at distance 1.
        Assert.Equal(1, local.Harvester.CurrentField.Coordinates.DistanceTo(local.Constructor.CurrentField.Coordinates));
        var buttons = DependenciesContainerMainGame.Instance.SquadDock.GetComponentsInChildren<ArmySquadButton>();
        Assert.Equal(new[] { true, true, true, false, false, false }, buttons.Select(b => b.IsActive));
        // Squad 1 is not placed yet, so its icon is dimmed to alpha 0.2; after placing, the next
        // test expects alpha 1.
        Assert.Equal(0.2f, buttons[1].Icon.color.a, 3);
        Assert.True(GameObject.Find("ConstructorButton").GetComponent<SquadButton>().IsActive);
    }

    [Fact]
    public void PlacingASquadSpawnsItOnTheTappedFreeFieldForItsScrapAndRefusesOtherwise()
    {
        ArmyStructure local = StartMatch();
        PlayerDataModel player = DependenciesContainer.Instance.PlayerDataModel;
        int scrap = player.Scrap;
        var input = local.GetComponent<PlayerInput2>();

        TapDock("ArmyButton1");
        // Both taps are refused: the constructor's field is taken and the other spawn is
        // unexplored. The state stays PlaceSquad and Armies[1] stays empty.
        Tap(local.Constructor.CurrentField);
        Tap(At(spawns[1].x, spawns[1].z));
        Assert.False(At(spawns[1].x, spawns[1].z).IsExplored);
        Assert.Equal(PlayerInputState.PlaceSquad, input.PlayerInputState);
        Assert.Null(local.Armies[1]);

        // The first field within 2 steps of the constructor that is a free destination.
        // ArmyButtonN fills Armies[N].
        Field target = FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false));
        Tap(target);
        Army army = local.Armies[1];
        Assert.Same(army, target.Squat);
        Assert.Same(target, army.CurrentField);
        Unit unit = army.GetComponent<ArmyUnitController>().Units[0];
        // Parts 1 and 2 as the hangar reckons them: summed health and armour, attack and speed; the highest vision; the smallest range.
        Assert.Equal((36, 3, 2, 1, 3), (unit.MaxHealth, unit.Attack, unit.Vision, unit.CombatRange, unit.MovementSpeed));
        float d = DependenciesContainer.Instance.UnitPartScriptebleObject.DistanceBetweenUnits;
        // Five units in formation, with d as the spacing: one in front at z = d, two at z = 0 and
        // two at z = −d, each pair d/2 either side of the centre.
        Assert.Equal(new[] { new Vector3(0, 0, d), new Vector3(-d / 2, 0, 0), new Vector3(d / 2, 0, 0), new Vector3(d / 2, 0, -d), new Vector3(-d / 2, 0, -d) },
            army.GetComponent<ArmyUnitController>().Units.Select(u => u.UnitVisuals.DestinationPosition));
        // Placing the squad costs 100 scrap.
        Assert.Equal(scrap - 100, player.Scrap);
        Assert.Equal(1f, GameObject.Find("ArmyButton1Icon").GetComponent<UnityEngine.UI.Image>().color.a);

        // 50 scrap is less than the 100 the placement costs, so the second squad is refused, the
        // scrap is unchanged and input stays in PlaceSquad.
        player.Scrap = 50;
        TapDock("ArmyButton2");
        Tap(FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false)));
        Assert.Null(local.Armies[2]);
        Assert.Equal(50, player.Scrap);
        Assert.Equal(PlayerInputState.PlaceSquad, input.PlayerInputState);
    }

    /// <summary>The player sees the fields within vision of the player's squads where they stand.</summary>
    private static void AssertSight(ArmyStructure local)
    {
        var squats = new Squat[] { local.Constructor, local.Harvester }.Concat(local.Armies.Where(a => a != null));
        // Union of the fields within each squat's vision of its current field. Assert.Equal
        // compares the sequences in order, so both sides are sorted by Index.
        var seen = squats.SelectMany(s => FieldGroup.Instance.GetFields(s.CurrentField, s.Vision)).Distinct().OrderBy(f => f.Index);
        Assert.Equal(seen, FieldGroup.Instance.Fields.Where(f => f.IsVisible));
    }

    [Fact]
    public void AFocusedSquadWalksFieldByFieldAlongThePathToATappedFieldWithItsSight()
    {
        ArmyStructure local = StartMatch();
        // Fields explored before the squad exists, used later to pick a field that only the squad
        // can reveal.
        var explored = FieldGroup.Instance.Fields.Where(f => f.IsExplored).ToList();
        TapDock("ArmyButton1");
        Field start = FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false));
        Tap(start);
        Army army = local.Armies[1];
        // Choosing the constructor turns off the squad's input, and choosing the squad's button
        // turns it back on.
        TapDock("ConstructorButton");
        Assert.False(army.GetComponent<ArmyInput>().enabled);
        TapDock("ArmyButton1");
        Assert.True(army.GetComponent<ArmyInput>().enabled);
        Assert.True(EngineHost.RunUntil(() => local.GetComponent<PlayerInput2>().PlayerInputState == PlayerInputState.ControlSquad, 300));

        // A field exactly 3 steps away, so the path holds 4 fields including the start.
        Field target = FieldGroup.Instance.GetFields(start, 3).First(f => f.Coordinates.DistanceTo(start.Coordinates) == 3 && f.IsValidDestination(false));
        var walked = new System.Collections.Generic.List<Field>();
        army.FieldChanged += walked.Add;
        Tap(target);
        var path = army.GetPath();
        Assert.Equal(4, path.Count);
        // A field counts as highlighted while the image on the first child of its UI rect is
        // enabled.
        Func<Field, bool> highlighted = f => f.UiRect.GetChild(0).GetComponent<UnityEngine.UI.Image>().enabled;
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == path[2], 2000));
        // Halfway along, the fields already passed have lost their highlight and the last two
        // still have it.
        Assert.Equal(new[] { false, false, true, true }, path.Select(highlighted));
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == target && !army.FieldUnit.Walking, 2000));
        Assert.False(army.ArmyStats.Moving);
        // FieldChanged fires once for each field entered, not for the start, so the fields walked
        // equal the path without its first field.
        Assert.Equal(path.Skip(1), walked);
        Assert.Same(army, target.Squat);
        Assert.Null(start.Squat);
        AssertSight(local);

        // A field seen only after the walk, so the second AssertSight also covers sight the squad
        // newly gives.
        Field seenBySquad = FieldGroup.Instance.GetFields(target, army.Vision).First(f => f.IsValidDestination(false) && !explored.Contains(f));
        Tap(seenBySquad);
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == seenBySquad && !army.FieldUnit.Walking, 2000));
        AssertSight(local);
    }

    /// <summary>Two fingers, each moved from where it was by its delta, for one frame.</summary>
    private static void Fingers(Vector2 from1, Vector2 to1, Vector2 from2, Vector2 to2)
    {
        // Both touches are passed in one call, told apart by fingerId, and each delta is its move
        // since the previous frame.
        EngineHost.Touch(0, new Touch { fingerId = 0, position = to1, deltaPosition = to1 - from1, phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = to2, deltaPosition = to2 - from2, phase = TouchPhase.Moved });
        EngineHost.Frame();
    }

    [Fact]
    public void TheCameraPansWithinTheMapZoomsByLevelRotatesAndFocusesThePlayersSquad()
    {
        ArmyStructure local = StartMatch();
        TapDock("ArmyButton1");
        Tap(FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false)));
        FieldMapCamera camera = FieldMapCamera.instance;
        Vector3 army = local.Armies[1].transform.position;
        Func<bool> onArmy = () => Math.Abs(camera.transform.position.x - army.x) < 0.01f && Math.Abs(camera.transform.position.z - army.z) < 0.01f;
        // The camera first centres on the placed squad, to within 0.01 on x and z.
        Assert.True(EngineHost.RunUntil(onArmy, 2000));
        EngineHost.Frame();
        Vector3 before = camera.transform.position;

        // 300 leftward drags of 30 pixels push the camera to its largest x, where it stops.
        for (int i = 0; i < 300; i++)
        {
            EngineHost.Touch(0, new Touch { position = new Vector2(400, 300), deltaPosition = new Vector2(-30, 0), phase = TouchPhase.Moved });
            EngineHost.Frame();
        }
        // The x limit is (FieldCountX − 0.5) widths of 2·InnerRadius; for example, 10 columns with
        // an inner radius of 1 give 19. A purely horizontal drag leaves z unchanged.
        float xMax = (FieldMetrics.Instance.FieldCountX - 0.5f) * 2f * FieldMetrics.Instance.InnerRadius;
        Assert.Equal(xMax, camera.transform.position.x, 2);
        Assert.Equal(before.z, camera.transform.position.z, 2);

        int level = camera.ZoomLevel;
        float height = camera.Camera.transform.position.y;
        // Fingers spreading apart lower the camera by one zoom level, and pinching back raises it
        // again.
        Fingers(new Vector2(300, 300), new Vector2(280, 300), new Vector2(500, 300), new Vector2(520, 300));
        Assert.True(EngineHost.RunUntil(() => camera.ZoomLevel == level - 1, 200));
        Assert.True(camera.Camera.transform.position.y < height);
        Fingers(new Vector2(280, 300), new Vector2(300, 300), new Vector2(520, 300), new Vector2(500, 300));
        Assert.True(EngineHost.RunUntil(() => camera.ZoomLevel == level, 200));

        Vector2 centre = new Vector2(400, 300), previous1 = centre - new Vector2(100, 0), previous2 = centre + new Vector2(100, 0);
        // The fingers stay 200 pixels apart on opposite sides of the centre and turn by 5° a step,
        // 20° in all. The camera yaws, and since their distance never changes the zoom stays the
        // same.
        for (int step = 1; step <= 4; step++)
        {
            float angle = step * 5f * Mathf.Deg2Rad;
            Vector2 arm = new Vector2(100f * (float)Math.Cos(angle), 100f * (float)Math.Sin(angle));
            Fingers(previous1, centre - arm, previous2, centre + arm);
            (previous1, previous2) = (centre - arm, centre + arm);
        }
        Assert.NotEqual(0f, camera.transform.rotation.eulerAngles.y, 1);
        Assert.Equal(level, camera.ZoomLevel);

        UIInput.Click(GameObject.Find("Focus"));
        Assert.True(EngineHost.RunUntil(onArmy, 2000));

        TapDock("ArmyButton2");
        Tap(FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false)));
        // onArmy captures the army variable, so after this assignment it checks the second squad,
        // which the camera moves to on placement.
        army = local.Armies[2].transform.position;
        Assert.True(EngineHost.RunUntil(onArmy, 2000));
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Touch(0, new Touch { position = new Vector2(400, 300), deltaPosition = new Vector2(-30, 0), phase = TouchPhase.Moved });
            EngineHost.Frame();
        }
        // 30 drags leave the squad, and Focus brings the camera back to the newest squad.
        Assert.False(onArmy());
        UIInput.Click(GameObject.Find("Focus"));
        Assert.True(EngineHost.RunUntil(onArmy, 2000));
    }

    /// <summary>
    /// Reads the first MeshRenderer found, inactive children included; enabled means the squat is
    /// drawn.
    /// </summary>
    private static bool Shown(Squat squat) => squat.GetComponentInChildren<MeshRenderer>(true).enabled;

    /// <summary>The other player's program sends its squat's sight refresh every 0.6 s, twice.</summary>
    private static void PeerRefresh(Squat squat)
    {
        for (int i = 0; i < 2; i++)
        {
            EngineHost.Frames(20);
            // Called as the peer's program would call it, after 20 frames each time.
            squat.NetworkVisibility.CmdRefillCustomObservers();
        }
    }

    [Fact]
    public void AnEnemySquadIsHiddenOutsideThePlayersSightAndShownInside()
    {
        ArmyStructure local = StartMatch();
        // near and far lie 3 and 5 columns east of the local spawn.
        Field constructor = local.Constructor.CurrentField, near = At(spawns[0].x + 3, spawns[0].z), far = At(spawns[0].x + 5, spawns[0].z);
        TapDock("ArmyButton1");
        // The squad starts more than 4 steps from far, so the enemy placed there is out of sight
        // at first.
        Field start = FieldGroup.Instance.GetFields(constructor, 2).First(f => f.IsValidDestination(false) && f.Coordinates.DistanceTo(far.Coordinates) > 4);
        Tap(start);
        Army army = local.Armies[1];
        ArmyStructure peer = Peer(local);
        peer.CmdCreateArmy(ArmyDataModel.Create(9, new[] { 1, 2 }, 1, 2, UnitType.Infantry), 1, far.Position);
        Army enemy = peer.Armies[1];
        enemy.CurrentField = far;
        PeerRefresh(enemy);
        Assert.False(Shown(enemy));
        Assert.True(Shown(army));

        Vector3 position = army.transform.position;
        // The wait lets the camera finish moving to the new squad, so the point computed for the
        // tap still shows the field while the tap is handled.
        Assert.True(EngineHost.RunUntil(() => Math.Abs(FieldMapCamera.instance.transform.position.x - position.x) < 0.01f, 2000));
        Tap(near);
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == near && !army.FieldUnit.Walking, 2000));
        PeerRefresh(enemy);
        Assert.True(Shown(enemy));

        FieldGroup group = FieldGroup.Instance;
        // The way back must lead more than 4 steps from far, along a path with no squat on any
        // field after the first, so the walk cannot be blocked.
        Field back = group.Fields.First(f => f.IsValidDestination(false) && f.Coordinates.DistanceTo(far.Coordinates) > 4 &&
            group.SearchPath(near, f, (c, _) => c.IsValidDestination(true)).GetFields(group).Skip(1).All(p => p.Squat == null));
        Tap(back);
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == back && !army.FieldUnit.Walking, 2000));
        PeerRefresh(enemy);
        Assert.False(Shown(enemy));
    }

    /// <summary>Frames the squad takes from entering the second field of a straight walk to entering the third.</summary>
    private static int FramesForOneField(Army army, Field to)
    {
        var entered = new System.Collections.Generic.List<int>();
        int frames = 0;
        Action<Field> count = _ => entered.Add(frames);
        army.FieldChanged += count;
        Tap(to);
        // frames goes up by one each time RunUntil checks the condition, and each field entered
        // records the count at that moment. The walk must enter at least two fields for entered[1]
        // to exist.
        EngineHost.RunUntil(() => { frames++; return army.CurrentField == to && !army.FieldUnit.Walking; }, 2000);
        army.FieldChanged -= count;
        return entered[1] - entered[0];
    }

    [Fact]
    public void ASquadWalksSlowerOnHeavierFieldsTwiceAsFastBoostedAndAtHalfSpeedAttacking()
    {
        ArmyStructure local = StartMatch();
        // Three free destinations in a row eastward: the squad walks a to c, and later back.
        Field a = FieldGroup.Instance.Fields.First(f => new[] { f, f.GetNeighbor(FieldDirection.E), f.GetNeighbor(FieldDirection.E)?.GetNeighbor(FieldDirection.E) }
            .All(n => n != null && n.IsValidDestination(false)));
        Field b = a.GetNeighbor(FieldDirection.E), c = b.GetNeighbor(FieldDirection.E);
        TapDock("ArmyButton1");
        Tap(a);
        Army army = local.Armies[1];
        Vector3 position = army.transform.position;
        Assert.True(EngineHost.RunUntil(() => Math.Abs(FieldMapCamera.instance.transform.position.x - position.x) < 0.01f, 2000));

        int normal = FramesForOneField(army, c);
        foreach (Field field in FieldGroup.Instance.Fields) field.TerrainWeight *= 2;
        // Doubling every field's terrain weight is expected to double the frames per field, within
        // two frames either way.
        Assert.InRange(FramesForOneField(army, a), 2 * normal - 2, 2 * normal + 2);

        ArmyStats stats = army.ArmyStats;
        army.Boost(true);
        Assert.Equal(2 * stats.DefaultSpeedSeconds, stats.CurrentSpeedSeconds);
        army.LockedEnemy = local.Constructor;
        // Boost is still on here, yet locking an enemy gives half the default, not a value
        // combined with the boost.
        Assert.Equal(stats.DefaultSpeedSeconds / 2, stats.CurrentSpeedSeconds);
    }
    [Fact]
    public void ASquadPausesForASquadLeavingItsPathWalksOnFromItsFinishCallbackIgnoresUITapsAfterAnIdleTapAndDiesOffTheMap()
    {
        ArmyStructure local = StartMatch();
        // Four free destinations in a row eastward, a to d.
        Field a = FieldGroup.Instance.Fields.First(f => new[] { f, f.GetNeighbor(FieldDirection.E), f.GetNeighbor(FieldDirection.E)?.GetNeighbor(FieldDirection.E),
            f.GetNeighbor(FieldDirection.E)?.GetNeighbor(FieldDirection.E)?.GetNeighbor(FieldDirection.E) }.All(n => n != null && n.IsValidDestination(false)));
        Field b = a.GetNeighbor(FieldDirection.E), c = b.GetNeighbor(FieldDirection.E), d = c.GetNeighbor(FieldDirection.E);
        TapDock("ArmyButton1");
        Tap(a);
        Army army = local.Armies[1];
        Vector3 position = army.transform.position;
        Assert.True(EngineHost.RunUntil(() => Math.Abs(FieldMapCamera.instance.transform.position.x - position.x) < 0.01f, 2000));

        // Another squad stands on the third field of the path and leaves a second after the squad reaches it.
        Tap(d);
        ArmyStructure peer = Peer(local);
        peer.CmdCreateArmy(ArmyDataModel.Create(9, new[] { 1, 2 }, 1, 2, UnitType.Infantry), 1, c.Position);
        Army other = peer.Armies[1];
        other.CurrentField = c;
        // Once the squad is heading into c, where the other squad stands, it keeps walking for 30
        // frames without entering c. It goes on to d only after the other squad moves away.
        Assert.True(EngineHost.RunUntil(() => army.FieldUnit.CurrentTravelLocation == c, 2000));
        EngineHost.Frames(30);
        Assert.True(army.FieldUnit.Walking);
        other.CurrentField = FieldGroup.Instance.Fields.First(f => f.IsValidDestination(false) && f.Coordinates.DistanceTo(c.Coordinates) > 4);
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == d && !army.FieldUnit.Walking, 2000));

        // A walk whose finish callback sets off on the next walk.
        FieldGroup group = FieldGroup.Instance;
        // The finish callback of the walk to c starts the walk to b, so the squad ends on b.
        army.FieldUnit.Travel(group.SearchPath(d, c, (f, _) => f.IsValidDestination(true)), () => { },
            () => army.FieldUnit.Travel(group.SearchPath(c, b, (f, _) => f.IsValidDestination(true))));
        Assert.True(EngineHost.RunUntil(() => army.CurrentField == b && !army.FieldUnit.Walking, 2000));

        // A tap on a field that is no destination and holds no squad, then a tap on a panel of the UI over a free field.
        Tap(group.Fields.First(f => !f.IsValidDestination(false) && f.Squat == null));
        var panel = new GameObject("Panel");
        // The panel sits at the screen point where d is shown, so the click covers a free field;
        // after 30 frames the squad has not moved from b.
        panel.transform.position = ScreenPoint(d);
        UIInput.Click(panel);
        EngineHost.Frames(30);
        Assert.Same(b, army.CurrentField);
        Assert.False(army.ArmyStats.Moving);

        // A squad off the map, on no field, is removed all the same.
        army.CurrentField = null;
        army.transform.position = new Vector3(-1000f, 0f, -1000f);
        army.FieldUnit.Die();
        EngineHost.Frame();
        // Unity's == reports a destroyed object as equal to null, so this checks that the squad
        // was removed.
        Assert.True(army == null);
    }
}
