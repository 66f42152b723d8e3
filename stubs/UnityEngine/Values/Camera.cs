// Stand-in for UnityEngine.Camera: keeps its settings; Camera.main is the first live enabled camera tagged MainCamera (else the first live camera).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera[] cameras = Object.FindObjectsOfType<Camera>();
                foreach (Camera c in cameras)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                // Falls back to any live camera; Unity instead returns null when none is tagged
                // MainCamera.
                foreach (Camera c in cameras)
                    if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        /// <summary>
        /// Fixed unless set, unlike Unity, where it follows fieldOfView and the clip planes.
        /// </summary>
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;

        // Viewport space: (0,0) bottom-left to (1,1) top-right; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : Mathf.Abs(local.z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            if (halfHeight == 0f) halfHeight = 1e-6f;
            return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float halfHeight = orthographic ? orthographicSize : Mathf.Abs(viewport.z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 local = new Vector3((viewport.x - 0.5f) * 2f * halfHeight * aspect, (viewport.y - 0.5f) * 2f * halfHeight, viewport.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = pixelWidth == 0 ? 1f : pixelWidth, h = pixelHeight == 0 ? 1f : pixelHeight;
            return ViewportToWorldPoint(new Vector3((position.x - rect.x * Screen.width) / w, (position.y - rect.y * Screen.height) / h, position.z));
        }
    }
}
