// Stand-in for UnityEngine's 3D physics (Rigidbody, Collider, MeshCollider, Physics, Collision): no simulation; bodies keep what is set on them and forces change their velocities.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// Empty in this stub; in Unity this pushes pending Transform changes into the physics
        /// scene.
        /// </summary>
        public static void SyncTransforms() { }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // The velocity changes at once here, while Unity applies added forces at the next
            // physics step: an Impulse of (0, 10, 0) on mass 2 adds (0, 5, 0).
            velocity += Change(force, mode);
        }

        public void AddTorque(float x, float y, float z)
        {
            if (isKinematic) return;
            // Divided by mass through Change in this stub, where Unity uses the body's inertia
            // tensor.
            angularVelocity += Change(new Vector3(x, y, z), ForceMode.Force);
        }

        private Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return amount / mass;
                case ForceMode.VelocityChange: return amount;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                default: return amount * Time.fixedDeltaTime / mass;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}
