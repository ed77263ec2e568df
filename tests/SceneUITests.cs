using System;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small UI parts of the scenes: switch sounds and images, the battle's social tab and screens.</summary>
public class SceneUITests : IDisposable
{
    public void Dispose() => EngineHost.Reset();

    private static int Plays(string emitter) => GameWorld.Find<StudioEventEmitter>(emitter).PlayCount;

    [Fact]
    public void SettingsSwitchesClickOnAndOff()
    {
        GameWorld.Start();
        GameWorld.ChangeScene(5);

        UIInput.Click(GameObject.Find("SoundFXToggle"));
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
        Assert.True(EngineHost.RunUntil(() => camera == (camera = FieldMapCamera.instance.transform.position), 2000));

        UIInput.Drag(GameObject.Find("SocialTab"), new Vector2(0, 300), new Vector2(300, 300), 3);
        EngineHost.Frames(30);

        Assert.Equal(400f, GameObject.Find("SocialTab").transform.position.x);
        Assert.Equal(camera, FieldMapCamera.instance.transform.position);
        Assert.True(FieldMapCamera.instance.enabled);
    }

    private static bool Shown(string canvas) => GameObject.Find("Overlay").transform.Find(canvas + "Canvas").gameObject.activeSelf;

    [Fact]
    public void TheBuildScreenReplacesTheMapAndHoldsTheCameraUntilBack()
    {
        BattleTests.StartMatch();
        Assert.Equal((true, true, true, true, false), (Shown("Main"), Shown("Map"), Shown("PlayerHealth"), Shown("NotificationsButton"), Shown("BuildMenu")));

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
