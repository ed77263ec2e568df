// Stand-in for FMOD's Unity integration (namespace FMODUnity, FMOD 2.0), written for this project: an emitter
// component that plays no sound but keeps its event instance (playing or not, volume, parameters), as FMOD does:
// Play creates the instance if it has none and starts it; SetParameter reaches only an instance that exists
// (before the first Play it is lost, as in FMOD); Stop stops and releases it. With no audio, an instance plays
// until it is stopped. Destroying the emitter stops its instance.
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        public bool AllowFadeout = true;

        private EventInstance instance;

        public EventInstance EventInstance => instance;

        /// <summary>Host: how many times Play started the event.</summary>
        public int PlayCount { get; private set; }

        public void Play()
        {
            if (!instance.isValid()) instance = EventInstance.Create();
            instance.start();
            PlayCount++;
        }

        public void Stop()
        {
            if (!instance.isValid()) return;
            instance.stop(AllowFadeout ? STOP_MODE.ALLOW_FADEOUT : STOP_MODE.IMMEDIATE);
            instance.release();
            instance.clearHandle();
        }

        public bool IsPlaying()
        {
            if (!instance.isValid()) return false;
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            if (instance.isValid()) instance.setParameterByName(name, value, ignoreseekspeed);
        }

        private void OnDestroy() => Stop();
    }
}
