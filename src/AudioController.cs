using FMODUnity;
using UnityEngine;

/// <summary>
/// The base of the audio controllers: it follows the player's sound settings and tells the
/// controller when music or ambient sound is switched on or off.
/// </summary>
public class AudioController : MonoBehaviour
{
    protected bool playMusic;
    protected bool playAmbient;
    protected bool playSoundFX;

    private ApplicationSettings settings;

    protected virtual void Awake()
    {
        settings = DependenciesContainer.Instance.Settings;
        playMusic = settings.PlayMusic;
        playAmbient = settings.PlayAmbient;
        playSoundFX = settings.PlaySoundFX;
        settings.OnPlayMusicChanged += OnMusicChanged;
        settings.OnPlayAmbientChanged += OnAmbientChanged;
        settings.OnPlaySoundFXChanged += OnSoundFXChanged;
    }

    protected virtual void Start()
    {
        PlayMusic(playMusic);
        PlayAmbient(playAmbient);
    }

    private void OnDestroy()
    {
        if (settings == null)
        {
            return;
        }
        settings.OnPlayMusicChanged -= OnMusicChanged;
        settings.OnPlayAmbientChanged -= OnAmbientChanged;
        settings.OnPlaySoundFXChanged -= OnSoundFXChanged;
    }

    private void OnMusicChanged(bool play)
    {
        playMusic = play;
        PlayMusic(play);
    }

    private void OnAmbientChanged(bool play)
    {
        playAmbient = play;
        PlayAmbient(play);
    }

    private void OnSoundFXChanged(bool play)
    {
        playSoundFX = play;
    }

    /// <summary>
    /// Starts or mutes the music of this controller
    /// </summary>
    protected virtual void PlayMusic(bool play)
    {
    }

    /// <summary>
    /// Starts or mutes the ambient sound of this controller
    /// </summary>
    protected virtual void PlayAmbient(bool play)
    {
    }

    /// <summary>
    /// Plays a sound effect while sound effects are switched on.
    /// </summary>
    protected void PlaySoundFX(StudioEventEmitter sound)
    {
        if (playSoundFX)
        {
            sound.Play();
        }
    }
}
