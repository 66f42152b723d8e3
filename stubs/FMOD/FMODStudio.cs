// Stand-in for the FMOD Studio API (FMOD, FMOD.Studio): a silent device; instances, buses and VCAs keep their state, parameters and volumes;
// a bank lists the events that the start or a test registers for it.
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

    // One event of a bank: its path and the instances made of it.
    public struct EventDescription
    {
        sealed class State
        {
            public string path;
            public readonly List<EventInstance> instances = new List<EventInstance>();
        }

        readonly State state;

        internal EventDescription(string path) { state = new State { path = path }; }

        public RESULT getPath(out string path)
        {
            path = state?.path ?? "";
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        internal RESULT createInstance(out EventInstance instance)
        {
            instance = new EventInstance(state != null);
            state?.instances.Add(instance);
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    // The banks are FMOD Studio's build output, not in the sources: a bank lists only the events registered for it.
    public struct Bank
    {
        static readonly Dictionary<string, List<EventDescription>> banks = new Dictionary<string, List<EventDescription>>();

        static Bank() => UnityEngine.EngineLoop.Resetting += banks.Clear;

        readonly List<EventDescription> events;

        Bank(List<EventDescription> events) { this.events = events; }

        // Content for the start or a test: the bank at bankPath ("bank:/SFX") lists an event at each of eventPaths.
        public static void Register(string bankPath, params string[] eventPaths)
        {
            if (!banks.TryGetValue(bankPath, out List<EventDescription> list)) banks[bankPath] = list = new List<EventDescription>();
            foreach (string path in eventPaths) list.Add(new EventDescription(path));
        }

        internal static Bank Find(string path) => new Bank(banks.TryGetValue(path, out List<EventDescription> list) ? list : null);

        internal static bool FindEvent(string path, out EventDescription description)
        {
            foreach (List<EventDescription> list in banks.Values)
                foreach (EventDescription e in list)
                    if (e.getPath(out string p) == RESULT.OK && p == path) { description = e; return true; }
            description = default;
            return false;
        }

        public RESULT getEventList(out EventDescription[] array)
        {
            array = events?.ToArray() ?? new EventDescription[0];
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
            bank = Bank.Find(path);
            return RESULT.OK;
        }

        internal RESULT getEvent(string path, out EventDescription description)
            => Bank.FindEvent(path, out description) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
    }
}
