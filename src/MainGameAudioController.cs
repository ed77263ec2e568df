/*
 * Plays the main game's FMOD audio: ambient wind whose parameter follows the camera zoom, music
 * with a combat-intensity parameter, and one-shot UI effects that play only while the base class's
 * playSoundFX flag is set. Awake subscribes to the camera's zoom changes, and Start pushes the
 * current zoom and starts the wind and music. Combat intensity levels 1 and 2 each have a flag
 * that a timed coroutine clears. The music parameter is recomputed from those flags on every
 * request and on every expiry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainGameAudioController: AudioController
{
    [SerializeField]
    FMODUnity.StudioEventEmitter music;

    [SerializeField]
    FMODUnity.StudioEventEmitter csmActivate;

    [SerializeField]
    FMODUnity.StudioEventEmitter csmChooseOption;

    [SerializeField]
    FMODUnity.StudioEventEmitter csmDeactivate;

    [SerializeField]
    FMODUnity.StudioEventEmitter openSettings;

    [SerializeField]
    FMODUnity.StudioEventEmitter closeSettings;

    [SerializeField]
    FMODUnity.StudioEventEmitter settingsSelectMenu;

    [SerializeField]
    FMODUnity.StudioEventEmitter settingsPressButton;

    [SerializeField]
    FMODUnity.StudioEventEmitter selectSquad;

    [SerializeField]
    FMODUnity.StudioEventEmitter boost;

    [SerializeField]
    FMODUnity.StudioEventEmitter wind;

    [SerializeField]
    FMODUnity.StudioEventEmitter leaveMatch;

    [SerializeField]
    FMODUnity.StudioEventEmitter confirmLeave;

    [SerializeField]
    FMODUnity.StudioEventEmitter cancelLeave;

    [SerializeField]
    FMODUnity.StudioEventEmitter[] squadSelectButtons;

    [SerializeField]
    private string windZoomKey = "Zoom";

    [SerializeField]
    private string musicCombatIntensityKey = "CombatIntensity";

    /// <summary>
    /// Seconds that level 2 stays active after its most recent request.
    /// </summary>
    [SerializeField]
    private float Intensity2CountdownTime = 16;

    [SerializeField]
    private float Intensity1CountdownTime = 15;

    [SerializeField]
    private FieldMapCamera camera;

    /// <summary>
    /// Levels 1 and 2 can be active at once; the higher one decides the parameter.
    /// </summary>
    private bool intensity1Active = false;
    private bool intensity2Active = false;

    private float currentIntensity = 0;

    /// <summary>
    /// Handles kept so that a repeated request can stop the running countdown before starting a new
    /// one.
    /// </summary>
    private Coroutine intensity2Countdown;

    private Coroutine intensity1Countdown;

    protected override void Awake()
    {
        base.Awake();
        // Wind follows every later zoom change; Start sends the starting zoom, because this event
        // fires only on changes.
        camera.OnZoomChange += SetWindZoom;
    }

    protected override void Start()
    {
        base.Start();
        SetWindZoom(camera.Zoom);
        wind.Play();
        // When playAmbient is false, this stops the wind started just above.
        PlayAmbient(this.playAmbient);
        music.Play();
    }

    public void SetWindZoom(float zoom)
    {
        wind.SetParameter(windZoomKey, zoom);
    }

    protected override void PlayAmbient(bool play)
    {
        if (play)
        {
            wind.Play();
            SetWindZoom(camera.Zoom);
        }
        else
        {
            wind.Stop();
        }
    }

    /// <summary>
    /// Changes only the volume, so the music event keeps playing silently and resumes where it is
    /// when unmuted.
    /// </summary>
    protected override void PlayMusic(bool play)
    {
        if (play)
        {
            music.EventInstance.setVolume(1);
        }
        else
        {
            music.EventInstance.setVolume(0);
        }
    }

    public void ActivateCSM()
    {
        if (playSoundFX)
        {
            csmActivate.Play();
        }
    }

    public void ChooseCSMOption()
    {
        if (playSoundFX)
        {
            csmChooseOption.Play();
        }
    }

    public void DeactivateCSM()
    {
        if (playSoundFX)
        {
            csmDeactivate.Play();
        }
    }

    public void SettingsSelectSubMenu()
    {
        if (playSoundFX)
        {
            settingsSelectMenu.Play();
        }
    }

    public void SettingsPressButton()
    {
        if (playSoundFX)
        {
            settingsPressButton.Play();
        }
    }

    public void OpenSettings()
    {
        if (playSoundFX)
        {
            openSettings.Play();
        }
    }

    public void CloseSetting()
    {
        if (playSoundFX)
        {
            closeSettings.Play();
        }
    }

    public void SelectSquad()
    {
        if (playSoundFX)
        {
            selectSquad.Play();
        }
    }

    public void Boost()
    {
        if (playSoundFX)
        {
            boost.Play();
        }
    }

    public void SelectSquad(int squad)
    {
        if (playSoundFX)
        {
            // Squad indexes outside the array's range throw IndexOutOfRangeException.
            squadSelectButtons[squad].Play();
        }
    }

    public void LeaveMatch()
    {
        if (playSoundFX)
        {
            leaveMatch.Play();
        }
    }

    public void LeaveConfirm()
    {
        if (playSoundFX)
        {
            confirmLeave.Play();
        }
    }

    public void LeaveCancel()
    {
        if (playSoundFX)
        {
            cancelLeave.Play();
        }
    }

    /// <summary>
    /// Each request restarts that level's own timer. Example: level 1 at t=0 and level 2 at t=5 set
    /// the parameter to 2; at t=15 level 1 expires but 2 remains; at t=21 level 2 expires and the
    /// parameter drops to 0. Any other value starts no timer and only reapplies the current level.
    /// </summary>
    public void SetMusicCombatIntensity(int intensity)
    {
        if (intensity == 1)
        {
            if (intensity1Countdown != null)
            {
                StopCoroutine(intensity1Countdown);
            }
            intensity1Active = true;

            intensity1Countdown = StartCoroutine(
                IntensityCountdown(
                    Intensity1CountdownTime,
                    () => { intensity1Active = false; }
                )
            );
        }

        if (intensity == 2)
        {
            if (intensity2Countdown != null)
            {
                StopCoroutine(intensity2Countdown);
            }
            intensity2Active = true;

            intensity2Countdown = StartCoroutine(
                IntensityCountdown(
                    Intensity2CountdownTime,
                    () => { intensity2Active = false; }
                )
            );
        }

        SetCombatIntensity();
    }

    void SetCombatIntensity()
    {
        // Checks the higher level first so that an active level 2 hides level 1.
        if (intensity2Active)
        {
            music.SetParameter(musicCombatIntensityKey, 2);
            return;
        }

        if (intensity1Active)
        {
            music.SetParameter(musicCombatIntensityKey, 1);
            return;
        }

        music.SetParameter(musicCombatIntensityKey, 0);
    }

    /// <summary>
    /// Runs once per request; the callback clears only its own level's flag before the parameter is
    /// recomputed from whatever is still active.
    /// </summary>
    System.Collections.IEnumerator IntensityCountdown
    (float countDownTime, System.Action setIntensity)
    {
        yield return new WaitForSeconds(countDownTime);
        setIntensity();
        SetCombatIntensity();
    }
}
