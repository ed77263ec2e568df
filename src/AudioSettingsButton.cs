/*
 * Binds a UI toggle to one of three audio flags on the shared ApplicationSettings. On Start it
 * copies the chosen flag into the toggle and shows one of two images. After that, every toggle
 * change is written back to that flag and the images are swapped to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsButton : MonoBehaviour
{
    [SerializeField] Toggle toggle;
    [SerializeField] Image whileOn;
    [SerializeField] Image whileOff;
    
    [SerializeField] AudioSettings settingType;

    ApplicationSettings settings;

    void Start()
    {
        settings = DependenciesContainer.Instance.Settings;
        // The stored value is applied before the listener is added, so setting toggle.isOn here
        // does not write back to settings.
        bool stored = GetSetting();
        toggle.isOn = stored;
        SetImages(stored);
        toggle.onValueChanged.AddListener(SetSetting);
    }

    bool GetSetting()
    {
        switch (settingType)
        {
            case AudioSettings.PlayMusic:
                return settings.PlayMusic;
            case AudioSettings.PlayAmbient:
                return settings.PlayAmbient;
            case AudioSettings.PlaySoundFX:
                return settings.PlaySoundFX;        
        }
        // Reached only for an enum value that none of the cases handle; such a button shows as
        // off.
        return false;
    }

    void SetSetting(bool value)
    {
        switch (settingType)
        {
            case AudioSettings.PlayMusic:
                settings.PlayMusic = value;
                break;
            case AudioSettings.PlayAmbient:
                settings.PlayAmbient = value;
                break;
            case AudioSettings.PlaySoundFX:
                settings.PlaySoundFX = value;
                break;
        }
        SetImages(value);        
    }

    private void SetImages(bool setting)
    {
        whileOn.enabled = setting;
        whileOff.enabled = !setting;
    }

    /// <summary>
    /// Chosen per button in the Inspector through settingType; Unity stores the member index, so
    /// reordering members changes which flag existing buttons control.
    /// </summary>
    enum AudioSettings
    {
        PlayMusic,
        PlaySoundFX,
        PlayAmbient
    };
}
