using FMODUnity;
using UnityEngine;

/// <summary>
/// Sounds of the arena lobby: its music and the network error pop-up
/// </summary>
public class ArenaLobbyAudioController : AudioController
{
    [SerializeField] private StudioEventEmitter music;
    [SerializeField] private StudioEventEmitter openErrorPopup;
    [SerializeField] private StudioEventEmitter acceptError;
    [SerializeField] private StudioEventEmitter cancelError;

    protected override void Start()
    {
        music.Play();
        base.Start();
    }

    /// <summary>
    /// Mutes by setting the volume to 0, as the other controllers do.
    /// </summary>
    protected override void PlayMusic(bool play)
    {
        float volume = play ? 1 : 0;
        music.EventInstance.setVolume(volume);
    }

    public void OpenNetworkErrorPopup()
    {
        PlaySoundFX(openErrorPopup);
    }

    public void AcceptError()
    {
        PlaySoundFX(acceptError);
    }

    public void CancelError()
    {
        PlaySoundFX(cancelError);
    }
}
