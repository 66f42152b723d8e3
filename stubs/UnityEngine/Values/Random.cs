// Stand-in for UnityEngine.Random: a seedable xorshift128 generator whose state can be saved and restored.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField, JsonProperty] private uint s0;
            [SerializeField, JsonProperty] private uint s1;
            [SerializeField, JsonProperty] private uint s2;
            [SerializeField, JsonProperty] private uint s3;

            internal State(uint s0, uint s1, uint s2, uint s3) { this.s0 = s0; this.s1 = s1; this.s2 = s2; this.s3 = s3; }

            internal uint Next()
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1; s1 = s2; s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        private static State current = Seeded(Environment.TickCount);

        private static State Seeded(int seed)
        {
            uint s0 = (uint)seed;
            uint s1 = s0 * 1812433253u + 1u;
            uint s2 = s1 * 1812433253u + 1u;
            uint s3 = s2 * 1812433253u + 1u;
            return new State(s0, s1, s2, s3);
        }

        public static void InitState(int seed) { current = Seeded(seed); }

        public static State state { get => current; set => current = value; }

        private static uint NextUInt() => current.Next();

        public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFF;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            // Gives minInclusive when max is below min here; Unity swaps the bounds instead.
            if (maxExclusive <= minInclusive) return minInclusive;
            return minInclusive + (int)(NextUInt() % (uint)(maxExclusive - minInclusive));
        }
    }
}
