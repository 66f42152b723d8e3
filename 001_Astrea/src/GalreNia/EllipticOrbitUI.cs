/*
 * Moves the attached RectTransform around an ellipse every frame, setting its localPosition from
 * the sine and cosine of an angle that grows with Time.time. It also draws editor gizmos for the
 * same ellipse. Start caches the RectTransform and places it once, and Update then recomputes the
 * position each frame. The Center field and UI_CONVERSION_FACTOR feed only the gizmos, which draw
 * the ellipse around Center's world position from a point array rebuilt in OnValidate.
 */
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Move a RectTransform in an ellipsis orbit.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class EllipticOrbitUI : MonoBehaviour
    {
        [Header("Properties")]
        [Tooltip("Larger radius of ellipsis.")]
        [SerializeField]
        public float RadiusMajor = 2;

        [Tooltip("Shorter radius of ellipsis.")]
        [SerializeField]
        public float RadiusMinor = 1;

        [Tooltip("Center of ellipsis (drop an object's RectTransform here, usually an empty object).")]
        public RectTransform Center;

        [Tooltip("Initial angle (controls starting position - measured in radians).")]
        [SerializeField]
        public float Phase;

        [Tooltip("Revolutions per second (for tangential speed control).")]
        [SerializeField]
        public float Frequency = 0.5f;

        private RectTransform rectTransform;
        /// <summary>
        /// Only x and y are overwritten each frame, so z keeps the world z copied in Start.
        /// </summary>
        private Vector3 pos = Vector3.zero;

        private const float UI_CONVERSION_FACTOR = 0.0046f; // Conversion factor for UI world position -> anchoredPosition.

        // Gizmos properties.
        [Header("Gizmos")]
        [Tooltip("Visual feedback in Editor only.")]
        [SerializeField] private float GIZMOS_RADIUS = 0.5f;
        [SerializeField] private int GIZMOS_RESOLUTION = 90;
        private Vector2[] gizmosPolygon;


        private void Start()
        {
            if (!rectTransform)
                rectTransform = GetComponent<RectTransform>();
            pos = rectTransform.position;
            RefreshPosition();
        }

        private void Update()
        {
            RefreshPosition();
        }

        private void RefreshPosition()
        {
            // The angle grows by Frequency radians per second from Phase: with Phase 0 and
            // Frequency 0.5 the object starts at (0, RadiusMinor) and reaches (RadiusMajor, 0)
            // when Time.time is π.
            pos.x = RadiusMajor * Mathf.Sin(Frequency * Time.time + Phase);
            pos.y = RadiusMinor * Mathf.Cos(Frequency * Time.time + Phase);
            // This is a local position, so the ellipse is centred on the parent's origin, not on
            // Center.
            rectTransform.localPosition = pos;
        }


        // GIZMOS \\

        private void OnValidate()
        {
            // Rebuilt on each inspector edit so the drawn ellipse follows radius and resolution
            // changes.
            gizmosPolygon = MountGizmosEllipse();
        }

        private void OnDrawGizmosSelected()
        {
            if (!rectTransform)
                rectTransform = GetComponent<RectTransform>();

            Gizmos.color = Color.green;
            Vector3 center = (Center != null) ? Center.position : Vector3.zero;

            Vector3 majorRadiusWidth = UI_CONVERSION_FACTOR * RadiusMajor * rectTransform.right;
            Vector3 minorRadiusWidth = UI_CONVERSION_FACTOR * RadiusMinor * rectTransform.up;

            Gizmos.DrawWireSphere(center, GIZMOS_RADIUS);
            Evvatia.Gizmos.DrawArrow(center, majorRadiusWidth, 0.25f, 20f);
            Evvatia.Gizmos.DrawArrow(center, majorRadiusWidth * -1f, 0.25f, 20f);
            Evvatia.Gizmos.DrawArrow(center, minorRadiusWidth, 0.25f, 20f);
            Evvatia.Gizmos.DrawArrow(center, minorRadiusWidth * -1f, 0.25f, 20f);

            Evvatia.Gizmos.DrawPolygonTransformed(gizmosPolygon, rectTransform.localScale, rectTransform.rotation, center);
        }

        private Vector2[] MountGizmosEllipse()
        {
            System.Collections.Generic.List<Vector2> returnList = new System.Collections.Generic.List<Vector2>();

            // Point i sits at angle 2πi/N, so 90 points give 4 degree steps; a resolution of zero
            // or less yields an empty array.
            for (int i = 0; i < GIZMOS_RESOLUTION; i++)
            {
                returnList.Add(new Vector2
                (
                    UI_CONVERSION_FACTOR * RadiusMajor * Mathf.Sin(((i * 2) * Mathf.PI) / GIZMOS_RESOLUTION),
                    UI_CONVERSION_FACTOR * RadiusMinor * Mathf.Cos(((i * 2) * Mathf.PI) / GIZMOS_RESOLUTION)
                ));
            }

            return returnList.ToArray();
        }
    }
}
