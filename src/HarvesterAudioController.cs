/*
 * Plays FMOD sounds for a harvester. Die and bullet-hit play once, while transfer, mine and move
 * are restarted by their start methods and ended together by StopAllActionsAudio through a Stop
 * parameter. Every play and start call does nothing while the inherited playSoundFX flag is off.
 */
using UnityEngine;

public class HarvesterAudioController : AudioController
{
    [SerializeField]
    private FMODUnity.StudioEventEmitter transfer = default;
    [SerializeField]
    private FMODUnity.StudioEventEmitter mine = default;
    [SerializeField]
    private FMODUnity.StudioEventEmitter move = default;
    [SerializeField]
    private FMODUnity.StudioEventEmitter die = default;
    [SerializeField]
    private FMODUnity.StudioEventEmitter bulletHit = default;

    private const string stopParameterKey = "Stop";

    public void HarvesterDie()
    {
        if (!playSoundFX)
        { 
            return;
        }

        die.Play();
    }

    public void StartTransfering()
    {
        if (!playSoundFX)
        {
            return;
        }

        // Stop then Play restarts the sound from its beginning. Stop is then set to 0 so that an
        // earlier StopAllActionsAudio no longer ends it; mining and moving follow the same order.
        transfer.Stop();
        transfer.Play();
        transfer.SetParameter(stopParameterKey, 0);
    }

    public void StartMining()
    {
        if (!playSoundFX)
        {
            return;
        }

        mine.Stop();
        mine.Play();
        mine.SetParameter(stopParameterKey, 0);
    }

    public void StartMoving()
    {
        if (!playSoundFX)
        {
            return;
        }

        move.Stop();
        move.Play();
        move.SetParameter(stopParameterKey, 0);
    }

    public void BulletHit()
    {
        if (!playSoundFX)
        {
            return;
        }

        bulletHit.Play();
    }

    /// <summary>
    /// Not gated by playSoundFX, so all three action sounds can be ended even when effects are off.
    /// It sets the parameter rather than calling Stop on the emitters.
    /// </summary>
    public void StopAllActionsAudio()
    {
        transfer.SetParameter(stopParameterKey, 1);
        mine.SetParameter(stopParameterKey, 1);
        move.SetParameter(stopParameterKey, 1);
    }
}
