// Stand-in for UnityEngine.Bounds: an axis-aligned box (center and extents).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    }
}
