using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The overworld: its sounds and the settings panel.
/// </summary>
public static class OverWorldScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        scene.Object<EventSystem>("EventSystem");
        var audio = scene.Object<OverworldAudioController>("OverworldAudio");
        SceneBuilder.Set(audio, "music", scene.Object<StudioEventEmitter>("Music", audio.transform));
        SceneBuilder.Set(audio, "selectContinent", scene.Object<StudioEventEmitter>("SelectContinent", audio.transform));
        SceneBuilder.Set(audio, "back", scene.Object<StudioEventEmitter>("Back", audio.transform));
        SettingsPanel(scene);
        SocialTab(scene);
        scene.Activate();
    }

    /// <summary>
    /// The social tab, dragged sideways between its closed and open borders.
    /// </summary>
    private static void SocialTab(SceneBuilder scene)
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
    }

    /// <summary>
    /// The switches for music, ambient sound, sound effects and vibration.
    /// </summary>
    public static void SettingsPanel(SceneBuilder scene)
    {
        var panel = scene.Object("SettingsPanel");
        string[] audioSettings = { "MusicToggle", "SoundFXToggle", "AmbientToggle" };
        for (int i = 0; i < audioSettings.Length; i++)
        {
            var toggle = scene.Object<Toggle>(audioSettings[i], panel.transform);
            var button = toggle.gameObject.AddComponent<AudioSettingsButton>();
            SceneBuilder.Set(button, "toggle", toggle);
            SceneBuilder.Set(button, "whileOn", scene.Object<Image>("On", toggle.transform));
            SceneBuilder.Set(button, "whileOff", scene.Object<Image>("Off", toggle.transform));
            var settingType = typeof(AudioSettingsButton).GetNestedType("AudioSettings", System.Reflection.BindingFlags.NonPublic);
            SceneBuilder.Set(button, "settingType", System.Enum.ToObject(settingType, i));
        }
        var vibration = scene.Object<Toggle>("VibrationToggle", panel.transform);
        SceneBuilder.Set(vibration.gameObject.AddComponent<VibrationToggle>(), "toggle", vibration);
    }
}
