/*
 * Plays the hero selection screen's FMOD sounds: music starts in Start, and each public method
 * plays one effect only when the inherited playSoundFX flag allows it. A static Instance keeps the
 * first controller, and any later one removes its own component.
 */
using UnityEngine;
using FMODUnity;

public class HeroSelectAudioController : AudioController
{
    public static HeroSelectAudioController Instance { get; private set; }

    [SerializeField]
    private StudioEventEmitter arrowPressed;

    [SerializeField]
    private StudioEventEmitter chooseHero;

    [SerializeField]
    private StudioEventEmitter heroSwipeRelease;

    [SerializeField]
    private StudioEventEmitter music;

    protected override void Awake()
    {
        base.Awake();
        if (Instance != null)
        {
            // Only this component is destroyed, not its GameObject.
            Destroy(this);
            Debug.LogError("Tried to create second instance of LoginAudioController");
            return;
        }
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        music.Play();
    }

    protected override void PlayMusic(bool play)
    {
        if (play)
        {
            // Muting by volume leaves the music event playing, so switching it back on continues
            // rather than restarting.
            music.EventInstance.setVolume(1);
        }
        else
        {
            music.EventInstance.setVolume(0);
        }
    }

    public void SelectionArrowPressed()
    {
        if (playSoundFX)
        {
            arrowPressed.Play();
        }
    }

    public void HeroChoosen()
    {
        if (playSoundFX)
        {
            chooseHero.Play();
        }
    }

    public void HeroSelectionSwipeReleased()
    {
        if (playSoundFX)
        {
            heroSwipeRelease.Play();
        }
    }
}
