// Stand-in for UnityEngine.ParticleSystem and its modules: no particles are simulated; modules read and write the system's kept settings.
using System;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public AnimationCurve curve { get; set; }
            public float curveMultiplier { get => constantMax; set => constantMax = value; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; constantMax = multiplier; this.curve = curve; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        [Serializable]
        public struct Burst
        {
            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }

            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval) : this()
            {
                this.time = time; this.minCount = minCount; this.maxCount = maxCount; this.cycleCount = cycleCount; this.repeatInterval = repeatInterval;
            }
        }

        internal sealed class Settings
        {
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve startLifetime = new MinMaxCurve(5f);
            public MinMaxCurve startSize = new MinMaxCurve(1f);
            public int maxParticles = 1000;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
            public Burst[] bursts = new Burst[0];
            public float shapeRadius = 1f;
            public float shapeRadiusThickness = 1f;
            public bool velocityEnabled;
            public float radialMultiplier;
        }

        private readonly Settings settings = new Settings();

        public struct MainModule
        {
            private readonly Settings s;
            internal MainModule(Settings s) { this.s = s; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
        }

        public struct EmissionModule
        {
            private readonly Settings s;
            internal EmissionModule(Settings s) { this.s = s; }
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
            public void SetBurst(int index, Burst burst)
            {
                if (index >= s.bursts.Length) Array.Resize(ref s.bursts, index + 1);
                s.bursts[index] = burst;
            }
        }

        public struct ShapeModule
        {
            private readonly Settings s;
            internal ShapeModule(Settings s) { this.s = s; }
            public float radius { get => s.shapeRadius; set => s.shapeRadius = value; }
            public float radiusThickness { get => s.shapeRadiusThickness; set => s.shapeRadiusThickness = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly Settings s;
            internal VelocityOverLifetimeModule(Settings s) { this.s = s; }
            public bool enabled { get => s.velocityEnabled; set => s.velocityEnabled = value; }
            public float radialMultiplier { get => s.radialMultiplier; set => s.radialMultiplier = value; }
        }

        public MainModule main => new MainModule(settings);
        public EmissionModule emission => new EmissionModule(settings);
        public ShapeModule shape => new ShapeModule(settings);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(settings);

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only raises the isPlaying flag; Unity's Play also starts emission and by default plays
        /// the child systems too.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Empty in this stub; Unity's Clear removes all live particles, and this stub holds none.
        /// </summary>
        public void Clear() { }
    }
}
