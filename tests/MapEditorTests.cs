/*
 * Drives the field map editor through its own controls. The constructor opens the editor scene;
 * tests then toggle buttons found by GameObject name, set sliders and dropdowns, and paint with
 * simulated mouse input aimed through ScreenPoint. Results are read back from
 * FieldGroup.Instance's fields, from the bytes Group.Save writes, from files in the save folder
 * and from EngineHost.Log. Loot spawning, map-format checks and path search are also run directly
 * on the generated map.
 */
using System;
using System.IO;
using System.Linq;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The map editor's jobs, played with mouse, keys and controls, and the field's rules under them.</summary>
public class MapEditorTests : IDisposable
{
    /// <summary>
    /// Scene index passed to GameWorld.ChangeScene.
    /// </summary>
    private const int MapEditorScene = 1;

    public MapEditorTests()
    {
        GameWorld.Start();
        GameWorld.ChangeScene(MapEditorScene);
    }

    public void Dispose() => EngineHost.Reset();

    private static FieldGroup Group => FieldGroup.Instance;

    /// <summary>
    /// Offset coordinates are column x and row z. As the test at the large-map case checks, a
    /// field's Index is z * FieldCountX + x, so At(10, 7) on an 81-wide map has Index 7 * 81 + 10 =
    /// 577.
    /// </summary>
    private static Field At(int x, int z) => Group.GetField(FieldCoordinates.FromOffsetCoordinates(x, z));

    /// <summary>Where the editor camera shows the field's centre, in screen pixels.</summary>
    private static Vector2 ScreenPoint(Field field)
    {
        Camera camera = Camera.main;
        // Moves the field's world position into camera space by undoing the camera's rotation, so
        // v.z is the depth along the view direction.
        Vector3 v = Quaternion.Inverse(camera.transform.rotation) * (field.transform.position - camera.transform.position);
        // Tangent of half the vertical field of view, the height of the view at depth 1.
        float tan = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        // Dividing by depth times that tangent (times aspect for x) gives coordinates from -1 to 1
        // across the view; adding 1 and halving maps them to 0 to 1, then to pixels. A field on
        // the camera's axis, v.x = v.y = 0, lands at the screen centre. The division is only
        // meaningful for fields in front of the camera, v.z > 0.
        return new Vector2((v.x / (v.z * tan * camera.aspect) + 1f) / 2f * Screen.width, (v.y / (v.z * tan) + 1f) / 2f * Screen.height);
    }

    /// <summary>Left button held over each field in turn, one frame each.</summary>
    private static void Paint(params Field[] fields)
    {
        foreach (Field field in fields)
        {
            // Button 0 is held at the field's screen point for one frame, so a list of fields
            // becomes a drag.
            EngineHost.Mouse(ScreenPoint(field), 0);
            EngineHost.Frame();
        }
        // One more frame after the last field before the caller's checks.
        EngineHost.Frame();
    }

    private static void Toggle(string name) => UIInput.Click(GameObject.Find(name));

    private static void Slide(string name, float value) => GameWorld.Find<Slider>(name).value = value;

    [Fact]
    public void OpeningTheEditorGeneratesAFullyRevealedMap()
    {
        // The default map is 21 by 15, 315 fields, all visible and explored.
        Assert.Equal(21 * 15, Group.Fields.Length);
        Assert.All(Group.Fields, field => Assert.True(field.IsVisible && field.IsExplored));
        Assert.True(Shader.IsKeywordEnabled("FIELD_MAP_EDIT_MODE"));
        Assert.Equal("EditorCamera", Camera.main.name);
        // Casting the camera's own ray through the computed point at the far corner must hit the
        // same field, which checks ScreenPoint against Unity's projection.
        Assert.Same(At(20, 14), Group.GetField(Camera.main.ScreenPointToRay(ScreenPoint(At(20, 14)))));
    }

    [Fact]
    public void PaintingSetsWhatTheControlsChoseOnEveryFieldUnderTheBrush()
    {
        // Each toggle switches on painting of one property; the matching control then sets its
        // value.
        Toggle("TerrainToggle");
        GameWorld.Find<Dropdown>("TerrainTypeDropdown").value = 1;
        Toggle("ElevationToggle");
        Slide("ElevationSlider", 2);
        Toggle("WaterToggle");
        Slide("WaterSlider", 3);
        Toggle("FuelToggle");
        Slide("FuelSlider", 2);
        Toggle("PropToggle");
        GameWorld.Find<Dropdown>("PropDropdown").value = 2;
        GameWorld.Find<Dropdown>("WalledMode").value = 1;
        Toggle("MarkerToggle");
        // Brush size 1 covers the field and its six neighbours, seven fields.
        Slide("BrushSlider", 1);
        Field centre = At(10, 7);
        // The same field is passed twice, so the button is held over it for two frames.
        Paint(centre, centre);

        var painted = Group.GetFields(centre, 1);
        Assert.Equal(7, painted.Count);
        Assert.All(painted, field =>
        {
            // Dropdown option 1 is expected to give terrain index 4; water level 3 over elevation
            // 2 is what makes the fields underwater.
            Assert.Equal((4, 2, 3), (field.TerrainTypeIndex, field.Elevation, field.WaterLevel));
            Assert.True(field.IsUnderwater && field.Walled && field.CanMine);
            Assert.Equal(ResourceType.Fuel, field.ResourceType);
            Assert.Equal("Wreck(Clone)", field.Prop.name);
        });
        // Two rows from the centre, so outside the radius 1 brush and left at elevation 0.
        Assert.Equal(0, At(10, 9).Elevation);
        var markers = GameWorld.Find<FieldMapEditor>("FieldMapEditor").CustomMarkerFieldIndices;
        // Both sides are sorted, so the order in which the editor records markers does not matter.
        Assert.Equal(painted.Select(f => f.Index).OrderBy(i => i), markers.OrderBy(i => i));
    }

    [Fact]
    public void SpawnPointsArePaintedWithTheirRingAndSetOrRemovedWithU()
    {
        Toggle("SpawnPointToggle");
        Paint(At(5, 5));
        Assert.Equal(FieldContent.SpawnPoint, At(5, 5).FieldContent);
        Assert.Equal("SPAWN", At(5, 5).UiRect.GetComponent<Text>().text);
        // A spawn point marks its six neighbours as occupied by it.
        Assert.Equal(6, Group.GetFields(At(5, 5), 1).Count(f => f.FieldContent == FieldContent.SpawnPointOccupied));

        Field field = At(15, 10);
        // No button this time: the mouse only hovers over the field for the key press.
        EngineHost.Mouse(ScreenPoint(field));
        EngineHost.Key(KeyCode.U);
        EngineHost.Frame();
        Assert.True(field.IsSpawnField);
        // Shift with U removes the spawn point instead of setting it.
        EngineHost.Key(KeyCode.LeftShift);
        EngineHost.Key(KeyCode.U);
        EngineHost.Frame();
        Assert.Equal(FieldContent.Empty, field.FieldContent);
    }

    [Fact]
    public void DraggingDrawsRiversAndRoadsAndRoadsMakeFieldsCheaper()
    {
        GameWorld.Find<Dropdown>("RiverMode").value = 1;
        // The drag goes from (3, 3) to its east neighbour, so the river leaves the first field
        // through E and enters the second through W.
        Paint(At(3, 3), At(4, 3));
        Assert.True(At(3, 3).HasOutGoingRiver && At(3, 3).OutgoingRiver == FieldDirection.E);
        Assert.Equal(FieldDirection.W, At(4, 3).IncomingRiver);

        GameWorld.Find<Dropdown>("RiverMode").value = 0;
        // River mode is back to 0, so this drag lays only a road.
        Toggle("PlaceRoadToggle");
        Toggle("CostToggle");
        Paint(At(3, 6), At(4, 6));
        Assert.True(At(3, 6).HasRoadThroughEdge(FieldDirection.E) && At(4, 6).HasRoadThroughEdge(FieldDirection.W));
        // With costs shown, the road field's cost label reads 75.
        Assert.Equal("Cost: 75\n", At(4, 6).UiRect.GetComponent<Text>().text);
    }

    /// <summary>
    /// Counts every ResourcePool in the scene tied to the field, so duplicates would show as more
    /// than 1.
    /// </summary>
    private static int Pools(Field field) => UnityEngine.Object.FindObjectsOfType<ResourcePool>().Count(pool => pool.Field == field);

    [Fact]
    public void RepaintingFuelKeepsOnePoolAndARiverThroughItRemovesThePools()
    {
        Toggle("FuelToggle");
        Slide("FuelSlider", 2);
        Paint(At(3, 3), At(4, 3));
        // Repainting (3, 3) at the higher amount must replace its pool, not add one, and the pool
        // takes the new amount of 300.
        Slide("FuelSlider", 3);
        Paint(At(3, 3));
        Assert.Equal((1, 1), (Pools(At(3, 3)), Pools(At(4, 3))));
        Assert.Equal(300, At(3, 3).ResourcePool.Resources);

        // Fuel painting is turned off so the next drag only draws a river.
        Toggle("FuelToggle");
        GameWorld.Find<Dropdown>("RiverMode").value = 1;
        Paint(At(3, 3), At(4, 3));
        Assert.True(At(3, 3).HasOutGoingRiver);
        // The river clears resource, mining and pools on both fields it passes.
        Assert.All(new[] { At(3, 3), At(4, 3) }, field => Assert.False(field.HasResource || field.CanMine || Pools(field) > 0));
    }

    [Theory]
    [InlineData("SmallMapButton", 21, 15)]
    [InlineData("MediumMapButton", 42, 30)]
    [InlineData("LargeMapButton", 81, 60)]
    public void ANewMapHasTheChosenSize(string button, int x, int z)
    {
        Toggle("NewMapButton");
        Toggle(button);

        Assert.Equal(x * z, Group.Fields.Length);
        Assert.Equal((x, z), (FieldMetrics.Instance.FieldCountX, FieldMetrics.Instance.FieldCountZ));
        // Picking a size closes the new-map menu.
        Assert.Null(GameObject.Find("NewMapMenu"));
    }

    [Fact]
    public void ANewSmallMapAfterALargeOneHasNoneOfItsMarkersOrMockUnits()
    {
        Toggle("NewMapButton");
        Toggle("LargeMapButton");
        Toggle("MarkerToggle");
        Toggle("PlaceUnitToggle");
        Paint(At(10, 7));
        // 7 * 81 + 10 = 577, which lies beyond the 315 fields of a small map.
        Assert.Equal(7 * 81 + 10, At(10, 7).Index);

        Toggle("NewMapButton");
        Toggle("SmallMapButton");
        // The small map is saved as "small" and loaded back through a map list item.
        Toggle("SaveMapButton");
        GameWorld.Find<InputField>("MapName").text = "small";
        Toggle("ActionButton");
        Toggle("LoadMapButton");
        Toggle("MapItem(Clone)");
        Toggle("ActionButton");

        Toggle("VisibilityToggle");
        // With visibility shown no field is visible, so the unit placed on the large map did not
        // carry over, and nothing in the log reports an exception.
        Assert.DoesNotContain(Group.Fields, f => f.IsVisible);
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void TheNewMapMenuClosesWithoutMakingAMap()
    {
        Field field = At(0, 0);
        Toggle("NewMapButton");
        // The map camera is off while the menu is open and back on once it closes.
        Assert.False(FieldMapCamera.instance.enabled);
        Toggle("NewMapCloseButton");

        Assert.Null(GameObject.Find("NewMapMenu"));
        Assert.True(FieldMapCamera.instance.enabled);
        // The same Field object at (0, 0) shows that closing the menu did not rebuild the map.
        Assert.Same(field, At(0, 0));
    }

    /// <summary>
    /// Serialises the current map to bytes so two maps can be compared byte by byte.
    /// </summary>
    private static byte[] MapBytes()
    {
        var stream = new MemoryStream();
        Group.Save(new BinaryWriter(stream));
        return stream.ToArray();
    }

    [Fact]
    public void AMapSavedByNameLoadsBackFieldByFieldWithItsMarkersAndCanBeDeleted()
    {
        Toggle("ElevationToggle");
        Slide("ElevationSlider", 1);
        Toggle("MarkerToggle");
        Paint(At(8, 8));
        Toggle("SaveMapButton");
        GameWorld.Find<InputField>("MapName").text = "hills";
        Toggle("ActionButton");
        string path = Path.Combine(GameWorld.SaveFolder, "hills.map");
        // The file's bytes are kept to compare with the map once it is loaded back into a
        // different map.
        byte[] saved = File.ReadAllBytes(path);

        Toggle("NewMapButton");
        Toggle("MediumMapButton");
        Toggle("LoadMapButton");
        // The name is cleared, so the load depends on the list item being chosen.
        GameWorld.Find<InputField>("MapName").text = "";
        Toggle("MapItem(Clone)");
        Toggle("ActionButton");

        // Saving the loaded map gives exactly the file's bytes, so the round trip loses nothing.
        Assert.Equal(saved, MapBytes());
        Assert.Equal(1, At(8, 8).Elevation);
        Assert.Equal(new[] { At(8, 8).Index }, GameWorld.Find<FieldMapEditor>("FieldMapEditor").CustomMarkerFieldIndices);

        Toggle("LoadMapButton");
        Toggle("MapItem(Clone)");
        // Delete removes the chosen map's file from the save folder.
        Toggle("DeleteButton");
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void TheDefaultLevelIsSavedAndLoadedAndTheBattleReadsItFromBase64()
    {
        Toggle("WaterToggle");
        Slide("WaterSlider", 2);
        Paint(At(1, 1));
        Toggle("SaveDefaultButton");
        byte[] saved = MapBytes();
        Toggle("NewMapButton");
        Toggle("MediumMapButton");
        Toggle("LoadDefaultButton");
        Assert.Equal(saved, MapBytes());

        // The default level file at FieldGroupsPath is turned into Base64 text and back, the form
        // the battle reads it in.
        string arenaData = Convert.ToBase64String(File.ReadAllBytes(Directories.Instance.FieldGroupsPath));
        Toggle("NewMapButton");
        Toggle("MediumMapButton");
        byte[] fieldData = Convert.FromBase64String(arenaData);
        // Load runs on a re-initialised group; FieldsLoaded reports success and the bytes match
        // the map that was saved.
        Group.Init();
        Group.Load(new BinaryReader(new MemoryStream(fieldData)));
        Assert.True(Group.FieldsLoaded);
        Assert.Equal(saved, MapBytes());
        Assert.True(At(1, 1).IsUnderwater);
    }

    [Fact]
    public void TheArenaUploadPanelReadsTheDefaultLevelAndReportsItCanNoLongerUpload()
    {
        Toggle("SaveDefaultButton");
        Toggle("UploadArenaButton");
        Toggle("DeleteArenaButton");

        // Both upload and delete only log these exact error lines.
        Assert.Contains("Error: no longer posible to create an arena", EngineHost.Log);
        Assert.Contains("Error: You can no longer delete a arena", EngineHost.Log);
    }

    [Fact]
    public void AFieldWithoutAPropAsAwakeLeavesItLoadsBackWithoutOne()
    {
        // -1 marks the field as having no terrain prop.
        At(2, 2).TerrainPropLevel = -1;
        byte[] bytes = MapBytes();

        Group.Load(new BinaryReader(new MemoryStream(bytes)));

        Assert.False(At(2, 2).HasTerrainProp);
        // Loading keeps the field without a prop and saving again writes the same bytes.
        Assert.Equal(bytes, MapBytes());
    }

    [Fact]
    public void SmallLootPilesOnOneFieldTakeEverySpotOnceBeforeAnyTwice()
    {
        var spawner = new GameObject("Squad").AddComponent<LootSpawner>();
        // Set returns the component it was given, so two private prefab fields are filled in one
        // chained call.
        SceneBuilder.Set(SceneBuilder.Set(spawner, "lootPile", new GameObject("LootPile")), "uraniumPile", new GameObject("UraniumPile"));
        Field field = At(6, 6);
        // Eight small piles on one field, each becoming a child of the field's transform.
        for (int i = 0; i < 8; i++)
        {
            spawner.SpawnSmallPile(field, field.transform.position);
        }

        var piles = Enumerable.Range(0, field.transform.childCount).Select(i => field.transform.GetChild(i).position).ToList();
        Assert.Equal(4, piles.Take(4).Distinct().Count());
        // The first four piles use four different spots and every spot is used exactly twice, so
        // eight piles cover four spots twice each.
        Assert.All(piles.GroupBy(p => p), spot => Assert.Equal(2, spot.Count()));
    }

    [Fact]
    public void AMapOfALaterVersionIsRefusedAndTheFieldStays()
    {
        byte[] bytes = MapBytes();
        // The first byte is the map format, and 4 is one the loader refuses.
        bytes[0] = 4;
        Field[] before = Group.Fields;

        Group.Load(new BinaryReader(new MemoryStream(bytes)));

        // The same array instance shows the refused load left every field in place.
        Assert.Same(before, Group.Fields);
        Assert.Contains(EngineHost.Log, line => line.Contains("Unknown map format 4"));
    }

    /// <summary>
    /// Any field that is a valid destination may be entered; the end field argument is not used.
    /// </summary>
    private static FieldPath Search(Field from, Field to) => Group.SearchPath(from, to, (field, end) => field.IsValidDestination(true));

    [Fact]
    public void PathSearchTakesTheCheapestRouteAndRoadsMakeItCheaper()
    {
        Field from = At(4, 4), to = At(4, 6);
        // A path from a field to itself is that field alone.
        Assert.Equal(new[] { from.Index }, Search(from, from).FieldIndices);
        var path = Search(from, to);
        // (4, 4) and (4, 6) are two rows apart, so the cheapest path has three fields with one in
        // between.
        Assert.Equal(3, path.LengthFields);
        // That middle field is either the NE or the NW neighbour; other is whichever the search
        // did not take.
        Field other = new[] { FieldDirection.NE, FieldDirection.NW }.Select(from.GetNeighbor).Single(f => f.Index != path.FieldIndices[1]);

        Toggle("PlaceRoadToggle");
        // With a road along from, other and to, the search must switch to the route through other.
        Paint(from, other, to);

        Assert.Equal(new[] { from.Index, other.Index, to.Index }, Search(from, to).FieldIndices);
    }

    [Fact]
    public void PathSearchGoesAroundBlockedFieldsAndCliffsAndFindsNoneWhenWalledIn()
    {
        Field from = At(2, 4), to = At(6, 4);
        // An occupied field and a field raised to elevation 2 both block the straight row, so the
        // path bends round them.
        At(4, 4).FieldContent = FieldContent.Occupied;
        At(3, 5).Elevation = 2;
        var path = Search(from, to);
        // The detour makes the path six fields long.
        Assert.Equal(6, path.LengthFields);
        Assert.DoesNotContain(At(4, 4).Index, path.FieldIndices);
        Assert.DoesNotContain(At(3, 5).Index, path.FieldIndices);

        foreach (FieldDirection direction in Enum.GetValues(typeof(FieldDirection)))
        {
            // With all six neighbours of the target unreachable there is no way in, so the search
            // returns an empty path.
            to.GetNeighbor(direction).FieldContent = FieldContent.Unreachable;
        }
        Assert.True(Search(from, to).IsEmpty);
    }

    [Fact]
    public void AMockUnitShowsWhatItSeesWhenTheEditorShowsVisibility()
    {
        Toggle("VisibilityToggle");
        // In visibility mode nothing is visible until a unit sees it.
        Assert.DoesNotContain(Group.Fields, f => f.IsVisible);

        Toggle("PlaceUnitToggle");
        Slide("UnitRangeSlider", 2);
        Paint(At(10, 7));
        // A unit with range 2 reveals exactly the fields within two steps; the sequences are
        // compared in order, so GetFields must list them in the order of Fields.
        Assert.Equal(Group.GetFields(At(10, 7), 2), Group.Fields.Where(f => f.IsVisible));

        Toggle("PlaceUnitToggle");
        Toggle("RemoveUnitToggle");
        Paint(At(10, 7));
        // Removing the unit hides everything again.
        Assert.DoesNotContain(Group.Fields, f => f.IsVisible);
    }

    [Fact]
    public void SwipingTheHandleDownHidesTheControlsAndUpShowsThem()
    {
        var handle = GameWorld.Find<SwipeGestureRecognizerComponentScript>("ControlsHandle");
        // The swipe is simulated directly on the gesture recogniser, with no touch input.
        handle.SimulateSwipe(SwipeGestureRecognizerDirection.Down);
        Assert.Null(GameObject.Find("Controls"));
        handle.SimulateSwipe(SwipeGestureRecognizerDirection.Up);
        Assert.NotNull(GameObject.Find("Controls"));
    }
}
