using System;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Moves a RectTransform along a circle around a center, towards the point of the circle
    /// nearest a target, and calls back when it stops.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class RingOrbitUI : MonoBehaviour
    {
        [Tooltip("Center of the ring.")]
        public RectTransform Center;

        [Tooltip("Radius of the ring, in world units.")]
        [SerializeField] private float radius = 1f;

        [Tooltip("Travel speed, in degrees per second.")]
        [SerializeField] private float angularSpeed = 360f;

        private float angle;
        private float targetAngle;
        private bool moving;
        private Action onMoveStop;

        private void Start()
        {
            angle = AngleOf(transform.position);
            targetAngle = angle;
            transform.position = PositionAt(angle);
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }

            // Travels the shorter way round; the last step lands exactly on the target.
            float delta = ShortestDelta(angle, targetAngle);
            float step = angularSpeed * Time.unscaledDeltaTime;
            angle = Mathf.Abs(delta) <= step ? targetAngle : angle + (delta < 0f ? -step : step);
            transform.position = PositionAt(angle);

            if (angle == targetAngle)
            {
                moving = false;
                onMoveStop?.Invoke();
            }
        }

        public void SetOnMoveStopCallback(Action callback)
        {
            onMoveStop = callback;
        }

        /// <summary>
        /// Already there means no travel: the stop callback runs at once.
        /// </summary>
        public void SetTargetPosition(Vector3 position)
        {
            targetAngle = AngleOf(position);
            moving = true;
        }

        public bool IsMoving()
        {
            return moving;
        }

        /// <summary>
        /// The point of the ring nearest the position.
        /// </summary>
        public Vector2 SnapPosition(Vector3 position)
        {
            Vector3 snapped = PositionAt(AngleOf(position));
            return new Vector2(snapped.x, snapped.y);
        }

        private static float ShortestDelta(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }

        private float AngleOf(Vector3 position)
        {
            Vector3 offset = position - Center.position;
            return Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
        }

        private Vector3 PositionAt(float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            Vector3 center = Center.position;
            return new Vector3(center.x + Mathf.Cos(radians) * radius, center.y + Mathf.Sin(radians) * radius, transform.position.z);
        }
    }
}
