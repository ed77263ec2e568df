/*
 * AudioController that plays one of two serialized FMOD event emitters depending on whether a
 * switch turned on or off.
 */
using UnityEngine;
using FMODUnity;

public class SettingsAudioController : AudioController
{
    [SerializeField] private StudioEventEmitter switchOn;
    [SerializeField] private StudioEventEmitter switchOff;

    public void Switch(bool on)
    {
        if (on)
        {
            switchOn.Play();
        }
        else
        {
            switchOff.Play();
        }
    }
}
