/*
 * For each test, starts a fresh game world, logs in and opens the hangar scene. It then drives the
 * hangar through clicks, taps and drags, and checks both the scene objects and what the backend
 * has stored. The state machine found as "Hangar" holds the current screen and the slot armies.
 * The build and blueprint states report Blocked while busy, so tests wait for it to clear before
 * reading results. ServerArmy reads the backend's record for a slot to confirm that a change was
 * saved.
 */
using System;
using System.Linq;
using GameServer;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The hangar, entered after log-in: armies, zooming, adding units, building, editing, blueprints.</summary>
public class HangarTests : IDisposable
{
    /// <summary>
    /// The scene number passed to GameWorld.ChangeScene to open the hangar.
    /// </summary>
    private const int Hangar = 3;

    public HangarTests()
    {
        GameWorld.Start();
        GameWorld.LogIn();
        GameWorld.ChangeScene(Hangar);
        // Tests read Build.ActiveUnit and the blueprints, so setup waits up to 100 frames for them
        // and fails with this message otherwise.
        Assert.True(EngineHost.RunUntil(() => Build.ActiveUnit != null, 100), "the blueprints load");
    }

    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// Both properties look up their objects by name on each access, so after ChangeScene they
    /// return the objects of the new scene.
    /// </summary>
    private static HangarStateMachine Hsm => GameWorld.Find<HangarStateMachine>("Hangar");
    private static BuildHangarState Build => GameWorld.Find<BuildHangarState>("Build");

    private static void Click(string name) => UIInput.Click(GameObject.Find(name));

    /// <summary>
    /// Waits up to 300 frames, and the failure message names both the state wanted and the state
    /// reached.
    /// </summary>
    private static void Reach(HangarStateType state) =>
        Assert.True(EngineHost.RunUntil(() => Hsm.CurrentStateName == state, 300), "reached " + state + ", is " + Hsm.CurrentStateName);

    /// <summary>
    /// Finds the text object named panel plus stat; "CloseUpInfo" and "Health", for example, look
    /// up "CloseUpInfoHealth".
    /// </summary>
    private static string Stat(string panel, string stat) => GameWorld.Find<TextMeshProUGUI>(panel + stat).text;

    /// <summary>
    /// Single throws unless player 1 has exactly one army in the slot.
    /// </summary>
    private static GameServer.Army ServerArmy(int slot) => Backend.State.Armies.Single(a => a.PlayerId == 1 && a.Slot == slot);

    /// <summary>Screen point of a world point for the hangar's orthographic camera.</summary>
    private static Vector2 OnScreen(Vector3 world)
    {
        // The half-width of the view is orthographicSize × aspect. An offset is scaled to −1..1
        // and then to pixels, so a point at the camera's x and y maps to the centre of the screen,
        // and one orthographicSize above it maps to y = Screen.height.
        var camera = DependenciesContainerHangar.Instance.MainCamera;
        Vector3 local = world - camera.transform.position;
        return new Vector2((local.x / (camera.orthographicSize * camera.aspect) + 1f) / 2f * Screen.width,
            (local.y / camera.orthographicSize + 1f) / 2f * Screen.height);
    }

    [Fact]
    public void OpeningTheHangarPlacesTheArmiesInFormationOnTheirOpenPlatforms()
    {
        HangarArmy[] armies = Hsm.Armies;
        Assert.Equal(5, armies[1].Units.Count);
        Assert.Equal(UnitType.Artillery, armies[2].Units[0].UnitName);
        Assert.True(armies[1].transform.parent == Hsm.UnitPositions[1]);
        // Five distinct local positions show that the units stand in formation and not on one
        // spot.
        Assert.Equal(5, armies[1].Units.Select(u => u.transform.localPosition).Distinct().Count());
        Assert.True(armies[1].InPosition);
        // Slot 3 holds no army, yet its platform is shown open, while the platform for slot 4 is
        // not.
        Assert.Null(armies[3]);
        Assert.Equal(new[] { 1, 2 }, armies[1].Units[0].UnitPartContainer.UnitPartIds);

        Assert.True(GameObject.Find("Platform3").transform.Find("Open").gameObject.activeSelf);
        Assert.False(GameObject.Find("Platform4").transform.Find("Open").gameObject.activeSelf);
        Assert.Equal("BRUUT", GameWorld.Find<Text>("BruutText").text);
        Assert.Equal(1, Hsm.UnitPositions[0].childCount);

        var block = new MaterialPropertyBlock();
        armies[1].GetComponentsInChildren<MeshRenderer>()[0].GetPropertyBlock(block);
        // The unit's colour comes through a MaterialPropertyBlock, so it is read from the block
        // and not from the material.
        Assert.Equal(DependenciesContainer.Instance.FactionsData.GetFactionData(Faction.IronCrusade).PrimaryColor, block.GetColor("_Color"));
        Assert.Equal(2, QualitySettings.maximumLODLevel);
    }

    [Fact]
    public void ScreensChangeOnlyAlongTheTransitionsTheStatesAllow()
    {
        // ZoomArea5 has no army to zoom to, so the hangar stays on Overview.
        Click("ZoomArea5");
        Assert.Equal(HangarStateType.Overview, Hsm.CurrentStateName);

        // Overview does not allow a direct change to Build, so the request is still ignored after
        // 200 frames.
        Hsm.ChangeState((int)HangarStateType.Build);
        EngineHost.Frames(200);
        Assert.Equal(HangarStateType.Overview, Hsm.CurrentStateName);

        Click("ZoomArea1");
        Assert.Equal(HangarStateType.CloseUp, Hsm.CurrentStateName);
        Assert.Equal(1, Hsm.CurrentArmyIdx);
        Assert.Equal("30", Stat("CloseUpInfo", "Health"));
        Click("CloseUpBack");
        Assert.Equal(HangarStateType.Overview, Hsm.CurrentStateName);

        Click("ZoomArea2");
        // Create starts a transition, and CloseUpBack is ignored until Build is reached.
        Click("Create");
        Assert.Equal(HangarStateType.Transition, Hsm.CurrentStateName);
        Click("CloseUpBack");
        Assert.Equal(HangarStateType.Transition, Hsm.CurrentStateName);
        Reach(HangarStateType.Build);
        // Build lowers maximumLODLevel to 0, while the overview test expects 2.
        Assert.Equal(0, QualitySettings.maximumLODLevel);
        Assert.Equal("Infantry", GameWorld.Find<TextMeshProUGUI>("BuildInfoTitle").text);

        // Two NextUnit clicks move from Infantry to Artillery; the title is read only after
        // Blocked clears.
        Click("NextUnit");
        Click("NextUnit");
        Assert.True(EngineHost.RunUntil(() => !Build.Blocked, 100));
        Assert.Equal("Artillery", GameWorld.Find<TextMeshProUGUI>("BuildInfoTitle").text);
        Assert.True(GameObject.Find("artilleryStand").transform.parent == GameObject.Find("pillarMid").transform);

        // BuildBack goes back to CloseUp, not to Overview.
        Click("BuildBack");
        Reach(HangarStateType.CloseUp);
    }

    [Fact]
    public void PlayLeadsToTheOverworldAndTheStoreButtonToTheStore()
    {
        Click("storeButton");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Store", 600));
        // Coming back to the hangar from the store uses the same scene change as setup does.
        GameWorld.ChangeScene(Hangar);
        Click("playButton");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OverWorld", 600));
    }

    [Fact]
    public void UnitsAreAddedToASquadWhileItsCapacityAllowsThenRefusedAndTheBackendKeepsThem()
    {
        HangarArmy artillery = Hsm.Armies[2];
        // Three clicks bring slot 2 to five units but play the createUnit sound only twice, so the
        // third click is refused at capacity.
        Click("AddUnit2");
        Click("AddUnit2");
        Click("AddUnit2");
        Assert.True(EngineHost.RunUntil(() => artillery.InPosition && artillery.Units.All(u => u.InPosition) && ServerArmy(2).UnitCount == 5, 300));

        Assert.Equal(5, artillery.Units.Count);
        Assert.Equal(2, GameWorld.Find<FMODUnity.StudioEventEmitter>("createUnit").PlayCount);
        // Slot 1 already has five units, so AddUnit1 adds nothing, either in the scene or in the
        // backend.
        Click("AddUnit1");
        EngineHost.Frames(30);
        Assert.Equal(5, Hsm.Armies[1].Units.Count);
        Assert.Equal(5, ServerArmy(1).UnitCount);
        Assert.Equal(5, ServerArmy(2).UnitCount);

        // Reloading the hangar shows that the five units come back from the backend.
        GameWorld.ChangeScene(Hangar);
        Assert.True(EngineHost.RunUntil(() => Hsm.Armies != null && Hsm.Armies[2] != null, 100));
        Assert.Equal(5, Hsm.Armies[2].Units.Count);
    }

    [Fact]
    public void BuildingFromABlueprintReplacesTheSlotsArmy()
    {
        Click("ZoomArea2");
        Click("Create");
        Reach(HangarStateType.Build);
        HangarArmy old = Hsm.Armies[2];
        Click("BuildArmy");
        Reach(HangarStateType.CloseUp);

        GameServer.Army army = ServerArmy(2);
        // The backend stores the unit type as a number, so it is cast back to the enum before
        // comparing.
        Assert.Equal(UnitType.Infantry, (UnitType)army.UnitType);
        Assert.Equal(new[] { 1, 2 }, army.UnitPartIds);
        Assert.Equal(5, army.UnitCount);
        // == is used here because UnityEngine.Object overloads it to report a destroyed army as
        // null; Assert.Null would fail on the stale reference.
        Assert.True(old == null);
        Assert.Equal(5, Hsm.Armies[2].Units.Count);
        Assert.True(Hsm.Armies[2].transform.parent == Hsm.UnitPositions[2]);
    }

    [Fact]
    public void BuildingALockedUnitTypeIsDenied()
    {
        Click("ZoomArea3");
        Click("Create");
        Reach(HangarStateType.Build);
        // PreviousUnit from Infantry reaches the cavalry, which is shown locked.
        Click("PreviousUnit");
        Assert.True(EngineHost.RunUntil(() => !Build.Blocked, 100));
        Assert.True(GameObject.Find("cavalryLocked").activeInHierarchy);

        Click("BuildArmy");
        // Building the locked type shows the denial pop-up, and no army is stored for slot 3.
        Assert.Equal("ACCESS DENIED", GameWorld.Find<Text>("PopUpTitle").text);
        Assert.DoesNotContain(Backend.State.Armies, a => a.Slot == 3);
    }

    [Fact]
    public void EditingAUnitSwapsPartsComparesStatsAndSavesTheNewArmy()
    {
        Click("ZoomArea1");
        Click("Edit");
        Reach(HangarStateType.Blueprint);
        // Only some part slots can be swapped: torso here, but not head.
        Assert.True(GameWorld.Find<Button>("torsoType").interactable);
        Assert.False(GameWorld.Find<Button>("headType").interactable);

        Click("torsoType");
        Transform choices = GameObject.Find("PartChoices").transform;
        Assert.Equal(2, choices.childCount);
        // A tap on the second torso choice, at its screen position, swaps the part.
        EngineHost.Tap(OnScreen(choices.GetChild(1).position));
        Image oldBar = GameObject.Find("BlueprintInfo").transform.Find("health/OldBar").GetComponent<Image>();
        var blueprint = GameWorld.Find<BlueprintHangarState>("Blueprint");
        // Bars show health out of 100: the old value 30 fills 0.3, and the new torso's 40 fills
        // 0.4.
        Assert.True(EngineHost.RunUntil(() => !blueprint.Blocked && oldBar.fillAmount == 0.3f, 200));
        Assert.Equal("40", Stat("BlueprintInfo", "Health"));
        Assert.Equal(0.4f, oldBar.transform.parent.Find("NewBar").GetComponent<Image>().fillAmount);

        Click("mountsType");
        EngineHost.Frame();
        EngineHost.Tap(OnScreen(choices.GetChild(0).position));
        Assert.True(EngineHost.RunUntil(() => !blueprint.Blocked && Stat("BlueprintInfo", "Attack") == "9", 200));
        Click("Save");
        Reach(HangarStateType.CloseUp);

        GameServer.Army army = ServerArmy(1);
        // The saved army holds parts 1, 6 and 7 and keeps five units; after a reload, its left
        // mount is the Autocannon.
        Assert.Equal(new[] { 1, 6, 7 }, army.UnitPartIds);
        Assert.Equal(5, army.UnitCount);
        Assert.Equal(new[] { 1, 6, 7 }, Hsm.Armies[1].Units[0].UnitPartContainer.UnitPartIds);

        GameWorld.ChangeScene(Hangar);
        Assert.True(EngineHost.RunUntil(() => Hsm.Armies != null && Hsm.Armies[1] != null, 100));
        UnitPartContainer unit = Hsm.Armies[1].Units[0].UnitPartContainer;
        Assert.Equal(new[] { 1, 6, 7 }, unit.UnitPartIds);
        Assert.Equal("Autocannon", unit.GetMountL1.UnitPart.Name);
    }

    [Fact]
    public void SavingABlueprintStoresItAndGivesTheStandItsId()
    {
        Click("ZoomArea1");
        Click("Create");
        Reach(HangarStateType.Build);
        UnitPartContainer front = Hsm.ActiveUnit;
        Click("SaveBlueprint");

        // The stored blueprint is the last one in the backend, and the stand takes its id in place
        // of 1.
        Blueprint stored = Backend.State.Blueprints.Last();
        Assert.Equal(new[] { 1, 2 }, stored.UnitPartIds);
        Assert.Equal("Infantry", stored.Name);
        Assert.Equal(stored.Id, front.BlueprintID);
        Assert.NotEqual(1, front.BlueprintID);
    }

    [Fact]
    public void ThePartTrackScrollsWithInertiaAndStopsAtItsEnd()
    {
        Click("ZoomArea1");
        Click("Edit");
        Reach(HangarStateType.Blueprint);
        Click("torsoType");
        Transform choices = GameObject.Find("PartChoices").transform;
        GameObject track = GameObject.Find("UnitPartsTrack");

        // A slow 100-pixel drag left leaves the track moving after release: x keeps growing from
        // its positive value but stays below 2.
        UIInput.Drag(track, new Vector2(500, 200), new Vector2(400, 200), 5);
        float released = choices.localPosition.x;
        EngineHost.Frames(30);
        Assert.True(choices.localPosition.x > released && released > 0f, released + " then " + choices.localPosition.x);
        Assert.True(choices.localPosition.x < 2f);

        // A longer, faster drag stops at the end of the track, x = 2, compared to three decimal
        // places.
        UIInput.Drag(track, new Vector2(500, 200), new Vector2(100, 200), 2);
        EngineHost.Frames(30);
        Assert.Equal(2f, choices.localPosition.x, 3);
    }

    [Fact]
    public void UnitsSentToNewSlotsWhileWalkingAreInPositionOnlyInTheirNewSlots()
    {
        HangarArmy artillery = Hsm.Armies[2];
        artillery.AddAditionalUnit();
        EngineHost.Frames(10);
        Assert.False(artillery.InPosition);
        // The second unit is added while the first is still walking, so the units get new slots on
        // the way.
        artillery.AddAditionalUnit();

        for (int frame = 0; frame < 120; frame++)
        {
            EngineHost.Frame();
            // In each frame, any unit that reports InPosition must stand exactly at its
            // destination turned 180° about y; a destination of (1, 0, 2), for example, must give
            // (−1, 0, −2).
            foreach (HangarUnit unit in artillery.Units.Where(u => u.InPosition))
                Assert.True(unit.transform.localPosition == Quaternion.Euler(0, 180, 0) * unit.DestinationPosition, "frame " + frame + ": "
                    + unit.transform.localPosition + " is not " + Quaternion.Euler(0, 180, 0) * unit.DestinationPosition);
        }
        Assert.True(artillery.InPosition);
        Assert.Equal(5, artillery.Units.Count);
    }

    [Fact]
    public void PartContainersMadeEmptyOrWithMissingPartsTakeParts()
    {
        UnitPartsInterpeter parts = DependenciesContainer.Instance.UnitPartsInterpeter;
        // A container given only part 1, with every other part null, holds just that id and still
        // has a torso part.
        UnitPartContainer missing = UnitPartContainer.CreateUnitPartContainerWithParts(Hsm.UnitPositions[3], UnitType.Infantry,
            parts.GetById(1), null, null, null, null, null, null, null, null, null);
        Assert.Equal(new[] { 1 }, missing.UnitPartIds);
        Assert.NotNull(missing.GetTorso.UnitPart);

        UnitPartContainer empty = UnitPartContainer.CreateUnitPartContainer(Hsm.UnitPositions[4], UnitType.Infantry);
        // An empty container takes part 2. Two frames later it holds only that id, and no
        // NullReferenceException has been logged.
        empty.ChangeUnitParts(parts.GetById(2));
        EngineHost.Frames(2);
        Assert.Equal(new[] { 2 }, empty.UnitPartIds);
        Assert.DoesNotContain(EngineHost.Log, l => l.Contains("NullReferenceException"));
    }

    [Fact]
    public void AStatBarSetAgainWhileItMovesEndsOnTheLastValue()
    {
        Click("ZoomArea1");
        StatsInfoPanel health = GameObject.Find("CloseUpInfo").transform.Find("health").GetComponent<StatsInfoPanel>();
        Image oldBar = health.transform.Find("OldBar").GetComponent<Image>();
        Image newBar = health.transform.Find("NewBar").GetComponent<Image>();

        // The second SetCircle arrives one frame after the first, while the bars are still moving.
        // After 100 frames, the bars show its values out of 100: 100 fills the old bar and 10
        // fills 0.1 of the new one.
        health.SetCircle(0, 100, 100);
        EngineHost.Frame();
        health.SetCircle(100, 10, 100);
        EngineHost.Frames(100);
        Assert.Equal(1f, oldBar.fillAmount);
        Assert.Equal(0.1f, newBar.fillAmount);

        health.SetCircle(0, 100, 100);
        EngineHost.Frame();
        // With only two arguments, the old bar ends at 30 / 100 = 0.3 and the new bar at 0.
        health.SetCircle(30, 100);
        EngineHost.Frames(100);
        Assert.Equal(0.3f, oldBar.fillAmount);
        Assert.Equal(0f, newBar.fillAmount);
    }
}
