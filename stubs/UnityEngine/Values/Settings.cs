// Stand-in for UnityEngine.QualitySettings, Cursor, ColorUtility, Resources, Light/LightType: settings kept as set; Resources holds no assets.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 2;

        public static string[] names { get; } = { "Low", "Medium", "High" };
        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class ColorUtility
    {
        private static string Hex(float f) => ((byte)Math.Round(Mathf.Clamp01(f) * 255f)).ToString("X2", CultureInfo.InvariantCulture);

        public static string ToHtmlStringRGB(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b);
        public static string ToHtmlStringRGBA(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
    }

    public static class Resources
    {
        /// <summary>
        /// Always null; Unity loads the asset at that path under a Resources folder.
        /// </summary>
        public static T Load<T>(string path) where T : Object => null;
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        /// <summary>
        /// Finished at once here; in Unity the operation completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public float range { get; set; } = 10f;
    }
}
