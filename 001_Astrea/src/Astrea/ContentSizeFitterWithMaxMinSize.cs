using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Keeps a RectTransform's size within limits; a limit below zero is off. The description
    /// panel caps the height of its text this way.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitterWithMaxMinSize : MonoBehaviour
    {
        public float minWidth = -1f;
        public float maxWidth = -1f;
        public float minHeight = -1f;
        public float maxHeight = -1f;

        private void LateUpdate()
        {
            RectTransform rectTransform = (RectTransform)transform;
            Vector2 size = rectTransform.sizeDelta;

            size.x = Limit(size.x, minWidth, maxWidth);
            size.y = Limit(size.y, minHeight, maxHeight);

            rectTransform.sizeDelta = size;
        }

        private static float Limit(float value, float min, float max)
        {
            if (min >= 0f && value < min) value = min;
            if (max >= 0f && value > max) value = max;
            return value;
        }
    }
}
