// Stand-in for the FMOD Studio API (FMOD, FMOD.Studio): a silent device; instances, buses and VCAs keep their state, parameters and volumes.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_EVENT_NOTFOUND }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    // A handle to one event instance: copies of the handle share the instance.
    public struct EventInstance
    {
        sealed class State
        {
            public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        readonly State state;

        internal EventInstance(bool valid) { state = valid ? new State() : null; }

        public RESULT start()
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.playbackState = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.playbackState = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        // A released instance would be freed once it stops; here the handle keeps answering.
        public RESULT release() => state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;

        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            playbackState = state?.playbackState ?? PLAYBACK_STATE.STOPPED;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.parameters[name] = value;
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        public RESULT getPath(out string path)
        {
            path = "";
            return RESULT.ERR_INVALID_HANDLE;
        }
    }

    // No bank holds any event description: the device has no data.
    public struct Bank
    {
        public RESULT getEventList(out EventDescription[] array)
        {
            array = new EventDescription[0];
            return RESULT.OK;
        }
    }

    // The bus knows no routing, so stopAllEvents has no instance to stop; pause is kept.
    public struct Bus
    {
        sealed class State { public bool paused; }
        readonly State state;

        internal Bus(bool valid) { state = valid ? new State() : null; }

        public RESULT stopAllEvents(STOP_MODE mode) => state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;

        public RESULT setPaused(bool paused)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.paused = paused;
            return RESULT.OK;
        }
    }

    public struct VCA
    {
        sealed class State { public float volume = 1f; }
        readonly State state;

        internal VCA(bool valid) { state = valid ? new State() : null; }

        public RESULT setVolume(float volume)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }
    }

    public struct System
    {
        public RESULT getBank(string path, out Bank bank)
        {
            bank = new Bank();
            return RESULT.OK;
        }
    }
}
