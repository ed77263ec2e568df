/*
 * Covers small scene UI pieces: the settings switches' sounds and on/off images, then, in a second
 * class, the battle's social tab, music volume, taps over the map and the build screen. Both
 * classes reset the engine host in Dispose. The settings tests start the world and load scene 5
 * themselves, while the battle tests start a match through BattleTests.StartMatch. Several battle
 * tests first wait for the field map camera to stop moving, so later position comparisons can be
 * exact.
 */
using System;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small UI parts of the scenes: switch sounds and images, the battle's social tab and screens.</summary>
public class SceneUITests : IDisposable
{
    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// Returns how often the named emitter has played, so each click's sound can be checked as a
    /// running total.
    /// </summary>
    private static int Plays(string emitter) => GameWorld.Find<StudioEventEmitter>(emitter).PlayCount;

    [Fact]
    public void SettingsSwitchesClickOnAndOff()
    {
        GameWorld.Start();
        GameWorld.ChangeScene(5);

        UIInput.Click(GameObject.Find("SoundFXToggle"));
        // The first click turns sound FX off, so only SwitchOff has played, giving (0, 1); the
        // second click adds one SwitchOn, giving (1, 1).
        Assert.Equal((0, 1), (Plays("SwitchOn"), Plays("SwitchOff")));
        UIInput.Click(GameObject.Find("SoundFXToggle"));
        Assert.Equal((1, 1), (Plays("SwitchOn"), Plays("SwitchOff")));
    }

    [Fact]
    public void TheVibrationSwitchShowsItsState()
    {
        GameWorld.Start();
        GameWorld.ChangeScene(5);
        Transform vibration = GameObject.Find("VibrationToggle").transform;
        // Vibration starts on, so On is shown and Off hidden; one click must swap both images.
        Assert.Equal((true, false), (vibration.Find("On").GetComponent<Image>().enabled, vibration.Find("Off").GetComponent<Image>().enabled));

        UIInput.Click(vibration.gameObject);
        Assert.Equal((false, true), (vibration.Find("On").GetComponent<Image>().enabled, vibration.Find("Off").GetComponent<Image>().enabled));
    }
}

/// <summary>The battle's screens.</summary>
public class BattleUITests : IDisposable
{
    public void Dispose() => EngineHost.Reset();

    [Fact]
    public void DraggingTheSocialTabDoesNotPanTheMap()
    {
        BattleTests.StartMatch();
        Vector3 camera = Vector3.zero; // the camera first glides to the army; wait until it rests
        // The lambda compares the last position with the current one and stores the current one in
        // the same expression. It turns true on the first frame the camera did not move.
        Assert.True(EngineHost.RunUntil(() => camera == (camera = FieldMapCamera.instance.transform.position), 2000));

        // A three-step drag of 300 units ends with the tab at its 400 border. The camera must stay
        // exactly where it rested and remain enabled.
        UIInput.Drag(GameObject.Find("SocialTab"), new Vector2(0, 300), new Vector2(300, 300), 3);
        EngineHost.Frames(30);

        Assert.Equal(400f, GameObject.Find("SocialTab").transform.position.x);
        Assert.Equal(camera, FieldMapCamera.instance.transform.position);
        Assert.True(FieldMapCamera.instance.enabled);
    }

    [Fact]
    public void BattleMusicPlaysWithTheMusicSwitchOnAndGoesSilentWithItOff()
    {
        BattleTests.StartMatch();
        StudioEventEmitter music = GameObject.Find("MainGameAudio").transform.Find("music").GetComponent<StudioEventEmitter>();
        // Volume is read with music on, then right after PlayMusic is cleared, with no frame
        // stepped between, so the setting must apply at once.
        music.EventInstance.getVolume(out float on);
        ApplicationSettings.Instance.PlayMusic = false;
        music.EventInstance.getVolume(out float off);
        Assert.Equal((1f, 0f), (on, off));
    }

    [Fact]
    public void AButtonTappedOverTheMapAfterAMapTapPlacesNoSquad()
    {
        ArmyStructure local = BattleTests.StartMatch();
        Vector3 camera = Vector3.zero;
        Assert.True(EngineHost.RunUntil(() => camera == (camera = FieldMapCamera.instance.transform.position), 2000));
        BattleTests.TapDock("ArmyButton1");
        BattleTests.Tap(local.Constructor.CurrentField);
        // Picks the first field within two of the constructor's field that is a valid destination,
        // as the place for squad slot 1.
        Field free = FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false));

        // A bare button is put on that field's screen point, so its click lands over the map. It
        // must not place a squad, while a real tap on the same field does.
        var button = new GameObject("OverTheMap").AddComponent<Button>();
        button.transform.position = BattleTests.ScreenPoint(free);
        UIInput.Click(button.gameObject);
        EngineHost.Frames(3);
        Assert.Null(local.Armies[1]);

        BattleTests.Tap(free);
        Assert.NotNull(local.Armies[1]);
    }

    /// <summary>
    /// Reports whether the Overlay's child named canvas plus "Canvas" is itself active, regardless
    /// of its parents.
    /// </summary>
    private static bool Shown(string canvas) => GameObject.Find("Overlay").transform.Find(canvas + "Canvas").gameObject.activeSelf;

    [Fact]
    public void TheBuildScreenReplacesTheMapAndHoldsTheCameraUntilBack()
    {
        BattleTests.StartMatch();
        Assert.Equal((true, true, true, true, false), (Shown("Main"), Shown("Map"), Shown("PlayerHealth"), Shown("NotificationsButton"), Shown("BuildMenu")));

        // Build hides the map and disables the map camera; SwitchMenu swaps build for inspect;
        // BuildBack restores the map and re-enables the camera.
        UIInput.Click(GameObject.Find("Build"));
        Assert.Equal((false, true, false, true), (Shown("Map"), Shown("BuildMenu"), Shown("InspectMenu"), Shown("Troop")));
        Assert.False(FieldMapCamera.instance.enabled);
        UIInput.Click(GameObject.Find("SwitchMenu"));
        Assert.Equal((false, true), (Shown("BuildMenu"), Shown("InspectMenu")));

        UIInput.Click(GameObject.Find("BuildBack"));
        Assert.Equal((true, false, false), (Shown("Map"), Shown("InspectMenu"), Shown("Troop")));
        Assert.True(FieldMapCamera.instance.enabled);
    }
}
