// Stand-in for UnityEngine.CullingGroup, BoundingSphere and CullingGroupEvent: keeps its spheres and callback; no visibility is computed, so no event is raised.
using System;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        public int index { get; set; }
        public bool isVisible { get; set; }
        public bool wasVisible { get; set; }
        public bool hasBecomeVisible => isVisible && !wasVisible;
        public bool hasBecomeInvisible => !isVisible && wasVisible;
    }

    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        private BoundingSphere[] spheres;
        private int count;

        public Camera targetCamera { get; set; }
        public StateChanged onStateChanged { get; set; }

        /// <summary>
        /// The spheres and the count are only stored in this stub; Unity culls them against
        /// targetCamera and calls onStateChanged when a sphere's visibility changes, which never
        /// happens here.
        /// </summary>
        public void SetBoundingSpheres(BoundingSphere[] array) { spheres = array; }
        public void SetBoundingSphereCount(int count) { this.count = count; }
        public void Dispose() { spheres = null; count = 0; onStateChanged = null; }
    }
}
