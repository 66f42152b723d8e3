/*
 * Moves a UI element off screen by setting its anchored position to (1000, 1000), and back to a
 * stored position.
 */
using UnityEngine;

namespace Astrea
{
    public class Mover : MonoBehaviour
    {
        [SerializeField] private Vector3 originalPosition;
        [SerializeField] private RectTransform rectTransform;

        public void MoveOutOfScreen()
        {
            rectTransform.anchoredPosition = Vector3.one * 1000f;
        }

        public void MoveBackToPosition()
        {
            // originalPosition is serialized, not captured at runtime, so it has to match the
            // element's layout position.
            rectTransform.anchoredPosition = originalPosition;
        }
    }
}
