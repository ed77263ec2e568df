// Stand-in for the FMOD Studio API (namespaces FMOD and FMOD.Studio, FMOD 2.0), written for this project: no sound;
// an event instance keeps whether it plays, its volume and its parameter values.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOW_FADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    /// <summary>A handle, as in FMOD: copies of it reach the same instance, and it is invalid once released.</summary>
    public struct EventInstance
    {
        internal sealed class State
        {
            public bool Released;
            public PLAYBACK_STATE Playback = PLAYBACK_STATE.STOPPED;
            public float Volume = 1f;
            public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        }

        internal State handle;

        internal static EventInstance Create() => new EventInstance { handle = new State() };

        public bool isValid() => handle != null && !handle.Released;
        public void clearHandle() => handle = null;

        /// <summary>Starts the event, or restarts it from the beginning when it plays.</summary>
        public RESULT start() => Do(s => s.Playback = PLAYBACK_STATE.PLAYING);

        /// <summary>Stops it; there is no fade-out to wait for, so either mode stops at once.</summary>
        public RESULT stop(STOP_MODE mode) => Do(s => s.Playback = PLAYBACK_STATE.STOPPED);

        /// <summary>Frees the instance: the handle becomes invalid (FMOD frees it once it has stopped).</summary>
        public RESULT release() => Do(s => s.Released = true);

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? handle.Playback : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setVolume(float volume) => Do(s => s.Volume = volume);

        public RESULT getVolume(out float volume)
        {
            volume = isValid() ? handle.Volume : 0f;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
            => Do(s => s.Parameters[name] = value);

        /// <summary>The value last set, or 0 for a parameter never set on this instance.</summary>
        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            handle.Parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        private RESULT Do(System.Action<State> action)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            action(handle);
            return RESULT.OK;
        }
    }
}
