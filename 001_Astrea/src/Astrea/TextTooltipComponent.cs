/*
 * Exposes a serialized ZoomableInstance tooltip reference read-only.
 */
using UnityEngine;

namespace Astrea
{
    public class TextTooltipComponent : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private ZoomableInstance tooltip;
        public ZoomableInstance Tooltip => tooltip;
    }
}
