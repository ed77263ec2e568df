/*
 * Tests the services every screen relies on: stored audio and vibration settings, localized
 * labels, scene changes with the loading screen, and pop-ups. A second class covers the overworld
 * social tab's drag, snap and flick. Both constructors start a fresh game world and Dispose resets
 * the engine host. The language theory resets again because the settings asset must be changed
 * before any scene loads. Many checks wait with RunUntil and a limit, since pop-up actions,
 * loading screens and tab snaps finish over later frames rather than within the click.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs every screen rests on: settings, labels, scene changes and pop-ups.</summary>
public class ScreensTests : IDisposable
{
    public ScreensTests() => GameWorld.Start();

    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// Reads the volume of the Music emitter's FMOD event instance; the tests expect 1 with music
    /// on and 0 with it off.
    /// </summary>
    private static float MusicVolume()
    {
        GameWorld.Find<StudioEventEmitter>("Music").EventInstance.getVolume(out float volume);
        return volume;
    }

    [Fact]
    public void AudioAndVibrationSwitchesAreStoredAppliedAndKeptAfterARestart()
    {
        GameWorld.ChangeScene(5);
        Assert.True(GameWorld.Find<StudioEventEmitter>("Music").IsPlaying());
        Assert.Equal(1f, MusicVolume());

        // Only music and vibration are switched; the sound FX toggle is left alone and must still
        // be on.
        UIInput.Click(GameObject.Find("MusicToggle"));
        UIInput.Click(GameObject.Find("VibrationToggle"));

        Assert.Equal(0f, MusicVolume());
        Assert.False(ApplicationSettings.Instance.PlayMusic);
        Assert.False(ApplicationSettings.Instance.Vibrate);
        Assert.True(GameWorld.Find<Toggle>("SoundFXToggle").isOn);

        // Restarting and reloading scene 5 shows the choices were stored: both toggles, the On
        // image and the music volume keep the off state.
        GameWorld.Restart();
        GameWorld.ChangeScene(5);

        Assert.False(GameWorld.Find<Toggle>("MusicToggle").isOn);
        Assert.False(GameObject.Find("MusicToggle").transform.Find("On").GetComponent<Image>().enabled);
        Assert.False(GameWorld.Find<Toggle>("VibrationToggle").isOn);
        Assert.Equal(0f, MusicVolume());
    }

    /// <summary>
    /// Unknown has no text of its own and must fall back to the English title.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.English, "Conquer the arenas")]
    [InlineData(SystemLanguage.Spanish, "Conquista las arenas")]
    [InlineData(SystemLanguage.Unknown, "Conquer the arenas")]
    public void LabelShowsTheTextOfTheChosenLanguage(SystemLanguage language, string expected)
    {
        // The reset runs first so the overwritten language is in place before any scene reads the
        // settings.
        EngineHost.Reset();
        // FromJsonOverwrite changes only the language field of the loaded asset and leaves the
        // rest; the enum goes in as its integer value.
        JsonUtility.FromJsonOverwrite("{\"language\":" + (int)language + "}", Resources.Load<ApplicationSettings>("ApplicationSettings"));
        GameScenes.Register();
        SceneManager.LoadScene(GameScenes.First);
        EngineHost.Frames(2);

        Assert.Equal(expected, GameWorld.Find<Text>("Title").text);
    }

    [Fact]
    public void SceneChangeShowsTheLoadingScreenAndKeepsWhatLivesAcrossScenes()
    {
        var container = DependenciesContainer.Instance;
        // The next scene index must be set before LoadSceneWithAll; one frame later the loading
        // screen is already active.
        container.SceneAsyncChanger.ChangeNextSceneInt(5);
        container.SceneAsyncChanger.LoadSceneWithAll();
        EngineHost.Frame();
        Assert.True(LoadScreenActivator.Instance.gameObject.activeSelf);

        var shown = new List<string>();
        var percentageText = LoadScreenActivator.Instance.transform.Find("LoadingBar/Percentage").GetComponent<Text>();
        // Each frame records any new non-empty percentage text until the OverWorld scene is
        // active, so the list keeps the distinct values in the order shown.
        EngineHost.RunUntil(() =>
        {
            string percentage = percentageText.text;
            if (!string.IsNullOrEmpty(percentage) && !shown.Contains(percentage)) shown.Add(percentage);
            return SceneManager.GetActiveScene().name == "OverWorld";
        });

        Assert.True(shown.Count > 1, "the bar follows the load: " + string.Join(",", shown));
        // The last value the bar shows is 99%, not 100%.
        Assert.Equal("99%", shown[shown.Count - 1]);
        Assert.NotNull(GameObject.Find("OverworldAudio"));
        Assert.Null(GameObject.Find("Title"));
        // The container must be the same instance after the change; != null uses Unity's check,
        // which is false for a destroyed object.
        Assert.True(container == DependenciesContainer.Instance && container != null);
        Assert.True(EngineHost.RunUntil(() => !LoadScreenActivator.Instance.gameObject.activeSelf, 200));
    }

    [Fact]
    public void AcceptPopUpRunsTheChosenActionAfterItCloses()
    {
        var chosen = new List<string>();
        // Accept takes the accept action, the cancel action, a flag, the title and the text. The
        // chosen action runs only after the pop-up closes, so right after the click the list is
        // still empty.
        PopUpHandler.Instance.Accept(() => chosen.Add("accept"), () => chosen.Add("cancel"), true, "Buy", "Buy this part?");

        Assert.Equal("Buy", GameWorld.Find<Text>("PopUpTitle").text);
        Assert.Equal("Buy this part?", GameWorld.Find<Text>("PopUpText").text);
        Assert.NotNull(GameObject.Find("Cancel"));
        Assert.Null(GameObject.Find("Ok"));

        UIInput.Click(GameObject.Find("Proceed"));
        Assert.Empty(chosen);
        Assert.True(EngineHost.RunUntil(() => chosen.Count > 0, 100));
        Assert.Equal(new[] { "accept" }, chosen);
        Assert.Null(GameObject.Find("PopUpBackground"));

        PopUpHandler.Instance.Accept(() => chosen.Add("accept"), () => chosen.Add("cancel"), true, "Buy", "Again?");
        // Cancel's action is checked with no frame stepped, so it runs within the click.
        UIInput.Click(GameObject.Find("Cancel"));
        Assert.Equal(new[] { "accept", "cancel" }, chosen);
    }

    [Fact]
    public void ErrorPopUpShowsOnlyOkAndRunsItsAction()
    {
        bool ran = false;
        // An error pop-up shows Ok only, with no Proceed button and no Backdrop object.
        PopUpHandler.Instance.ErrorMesg(() => ran = true, false, "Item Missing", "Nothing selected");

        Assert.Equal("Nothing selected", GameWorld.Find<Text>("PopUpText").text);
        Assert.Null(GameObject.Find("Proceed"));
        Assert.Null(GameObject.Find("Backdrop"));
        UIInput.Click(GameObject.Find("Ok"));
        Assert.True(EngineHost.RunUntil(() => ran, 100));
    }

    [Fact]
    public void AClickedTwicePopUpRunsItsActionOnceAndAFollowUpItOpensStaysOpen()
    {
        int accepted = 0;
        // The accept action opens a second pop-up. Two clicks on Proceed must run it once, and
        // that second pop-up stays active while canSpawnPopUp is false.
        PopUpHandler.Instance.Accept(() => { accepted++; PopUpHandler.Instance.ErrorMesg(null, true, "Bought", "Sensor Head"); }, null, true, "Buy", "Buy this part?");
        UIInput.Click(GameObject.Find("Proceed"));
        UIInput.Click(GameObject.Find("Proceed"));
        EngineHost.Frames(120);

        Assert.Equal(1, accepted);
        Assert.Equal("Bought", GameWorld.Find<Text>("PopUpTitle").text);
        Assert.True(PopUpHandler.Instance.PopupActive && !PopUpHandler.Instance.canSpawnPopUp);

        var modal = new GameObject("Modal").AddComponent<MessageModal>();
        var message = new GameObject("Message").AddComponent<Text>();
        // The modal's messageText field is set by name, since nothing else wires it here.
        SceneBuilder.Set(modal, "messageText", message);
        // A confirm callback that reopens the modal must leave it open, showing the new message.
        modal.Open("Saved", () => modal.Open("Share it?", () => { }));
        modal.OnConfirm();
        Assert.True(modal.gameObject.activeSelf);
        Assert.Equal("Share it?", message.text);
    }

    [Fact]
    public void ASecondSceneChangeLoadsOnlyOnceTheLoadingScreenHasClosed()
    {
        GameWorld.ChangeScene(5);
        var changer = DependenciesContainer.Instance.SceneAsyncChanger;
        changer.ChangeNextSceneInt(5);
        changer.LoadSceneWithAll();

        // When the changer starts loading, layer 0 of the loading screen's animator must be in
        // close with normalizedTime at least 1, so the closing animation has finished.
        Assert.True(EngineHost.RunUntil(() => changer.isLoading, 200));
        AnimatorStateInfo screen = LoadScreenActivator.Instance.animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(screen.IsName("close") && screen.normalizedTime >= 1, "the screen is closed when the load starts");
    }
}

/// <summary>The social tab of the overworld: dragged within its borders, then snapped or flicked.</summary>
public class SocialTabTests : IDisposable
{
    private readonly GameObject tab;

    public SocialTabTests()
    {
        GameWorld.Start();
        GameWorld.ChangeScene(5);
        tab = GameObject.Find("SocialTab");
    }

    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// Steps 30 frames so any snap or flick can finish, then reads the tab's x.
    /// </summary>
    private float SettledX()
    {
        EngineHost.Frames(30);
        return tab.transform.position.x;
    }

    [Fact]
    public void SlowDragSnapsToTheNearerBorder()
    {
        // A 30-step drag is slow: released at 150 the tab snaps back to 0, released at 250 it
        // snaps to 400.
        UIInput.Drag(tab, new Vector2(0, 300), new Vector2(150, 300), 30);
        Assert.Equal(0f, SettledX());

        UIInput.Drag(tab, new Vector2(0, 300), new Vector2(250, 300), 30);
        Assert.Equal(400f, SettledX());
    }

    [Fact]
    public void FlickFollowsItsDirection()
    {
        // A 3-step drag to 150 is a flick and carries the tab to 400 though 0 is nearer; a 2-step
        // drag back toward 0 flicks it to 0.
        UIInput.Drag(tab, new Vector2(0, 300), new Vector2(150, 300), 3);
        Assert.Equal(400f, SettledX());

        UIInput.Drag(tab, new Vector2(400, 300), new Vector2(300, 300), 2);
        Assert.Equal(0f, SettledX());
    }

    [Fact]
    public void DragStaysWithinTheBorders()
    {
        // With the mover disabled no snap runs, so these x values show only the drag's clamping:
        // 900 is held at 400 and -500 at 0.
        tab.GetComponent<SocialTabMover>().enabled = false;
        UIInput.Drag(tab, new Vector2(0, 300), new Vector2(900, 300), 6);
        Assert.Equal(400f, tab.transform.position.x);
        UIInput.Drag(tab, new Vector2(400, 300), new Vector2(-500, 300), 6);
        Assert.Equal(0f, tab.transform.position.x);
    }
}
