// Stand-in for UnityEngine.Input: no key or mouse button is down unless a test or the start sets it (SetKey, SetMouseButton).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> released = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<int, int> buttonsHeld = new Dictionary<int, int>();
        private static readonly Dictionary<int, int> buttonsReleased = new Dictionary<int, int>();

        /// <summary>
        /// Settable in this stub and only changed by code; in Unity mousePosition is read-only and
        /// comes from the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        // A press or release set between frames counts as "this frame" for the next frame.
        private static bool ThisFrame(int frame) => Time.frameCount - frame <= 1;

        public static void SetKey(KeyCode key, bool down) => Set(held, released, key, down);
        public static void SetMouseButton(int button, bool down) => Set(buttonsHeld, buttonsReleased, button, down);

        private static void Set<T>(Dictionary<T, int> down, Dictionary<T, int> up, T key, bool isDown)
        {
            if (isDown && !down.ContainsKey(key)) { down[key] = Time.frameCount; up.Remove(key); }
            else if (!isDown && down.Remove(key)) up[key] = Time.frameCount;
        }

        public static bool anyKey => held.Count > 0 || buttonsHeld.Count > 0;

        public static bool GetKey(KeyCode key) => held.ContainsKey(key);
        /// <summary>
        /// A press recorded at frame 10 reads true at frames 10 and 11 in this stub; Unity's
        /// GetKeyDown is true only during the frame of the press.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.TryGetValue(key, out int f) && ThisFrame(f);
        public static bool GetKeyUp(KeyCode key) => released.TryGetValue(key, out int f) && ThisFrame(f);

        public static bool GetMouseButton(int button) => buttonsHeld.ContainsKey(button);
        public static bool GetMouseButtonDown(int button) => buttonsHeld.TryGetValue(button, out int f) && ThisFrame(f);
        public static bool GetMouseButtonUp(int button) => buttonsReleased.TryGetValue(button, out int f) && ThisFrame(f);
    }
}
