/*
 * Plays the overworld music when it starts, plus continent-select and back sounds, through FMOD
 * Studio event emitters. Sound effects play only when the inherited playSoundFX flag is set.
 * Turning the music off or on sets its event volume to 0 or 1 rather than stopping it.
 */
using FMODUnity;
using UnityEngine;

public class OverworldAudioController : AudioController
{
    [SerializeField]
    private StudioEventEmitter music;

    [SerializeField]
    private StudioEventEmitter selectContinent;
    
    [SerializeField]
    private StudioEventEmitter back;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        // The music event starts before base.Start runs.
        music.Play();
        base.Start();
    }

    protected override void PlayMusic(bool play)
    {
        // The music keeps playing while muted, so turning it back on resumes at the current point
        // rather than from the start.
        float volume = play ? 1 : 0;
        music.EventInstance.setVolume(volume);
    }

    public void SelectContinent()
    {
        if (playSoundFX)
        {
            selectContinent.Play();
        }
    }

    public void Back()
    {
        if (playSoundFX)
        {
            back.Play();
        }
    }
}
