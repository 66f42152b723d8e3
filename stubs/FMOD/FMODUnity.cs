// Stand-in for FMOD for Unity (FMODUnity): event references, the runtime manager and the event emitter, over the silent FMOD device;
// a one-shot by path plays only an event that a registered bank lists.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();
        static readonly Dictionary<string, VCA> vcas = new Dictionary<string, VCA>();

        public static FMOD.Studio.System StudioSystem => new FMOD.Studio.System();

        public static EventInstance CreateInstance(EventReference eventReference) => new EventInstance(true);
        public static EventInstance CreateInstance(string path) => new EventInstance(true);

        public static void PlayOneShot(EventReference eventReference) { }
        public static void PlayOneShot(EventReference eventReference, Vector3 position) { }

        // A one-shot of an event that a registered bank lists starts an instance of it; any other path plays nothing.
        public static void PlayOneShot(string path)
        {
            if (StudioSystem.getEvent(path, out EventDescription description) != FMOD.RESULT.OK) return;
            description.createInstance(out EventInstance instance);
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out Bus bus)) buses[path] = bus = new Bus(true);
            return bus;
        }

        public static VCA GetVCA(string path)
        {
            if (!vcas.TryGetValue(path, out VCA vca)) vcas[path] = vca = new VCA(true);
            return vca;
        }

        public static void LoadBank(string bankName) { }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        EventInstance instance;

        public void Play()
        {
            instance = RuntimeManager.CreateInstance(EventReference);
            instance.start();
        }
    }
}
