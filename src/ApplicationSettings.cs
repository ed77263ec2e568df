using System;
using UnityEngine;

/// <summary>
/// The player's settings: language, sound and vibration. The switches are stored so they survive a
/// restart, and each change is announced to the audio controllers.
/// </summary>
[CreateAssetMenu(menuName = "Global Data/Application Settings")]
public class ApplicationSettings : SingletonScriptableObject<ApplicationSettings>
{
    [SerializeField] private SystemLanguage language = SystemLanguage.English;
    [SerializeField] private bool playMusic = true;
    [SerializeField] private bool playAmbient = true;
    [SerializeField] private bool playSoundFX = true;
    [SerializeField] private bool vibrate = true;

    public event Action<bool> OnPlayMusicChanged;
    public event Action<bool> OnPlayAmbientChanged;
    public event Action<bool> OnPlaySoundFXChanged;

    public SystemLanguage Language => language;

    public bool PlayMusic
    {
        get => Load(nameof(PlayMusic), playMusic);
        set => Store(nameof(PlayMusic), value, OnPlayMusicChanged);
    }

    public bool PlayAmbient
    {
        get => Load(nameof(PlayAmbient), playAmbient);
        set => Store(nameof(PlayAmbient), value, OnPlayAmbientChanged);
    }

    public bool PlaySoundFX
    {
        get => Load(nameof(PlaySoundFX), playSoundFX);
        set => Store(nameof(PlaySoundFX), value, OnPlaySoundFXChanged);
    }

    public bool Vibrate
    {
        get => Load(nameof(Vibrate), vibrate);
        set => Store(nameof(Vibrate), value, null);
    }

    /// <summary>
    /// The stored value, or the asset's default when nothing has been stored yet.
    /// </summary>
    private static bool Load(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void Store(string key, bool value, Action<bool> changed)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
        changed?.Invoke(value);
    }
}
