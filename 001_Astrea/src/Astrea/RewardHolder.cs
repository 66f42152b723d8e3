using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class containing the zoomable instances of a reward holder
    /// </summary>
    public class RewardHolder : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private ZoomableInstance[] zoomableInstances;

        /// <summary>
        /// Returns the serialized array itself, so changes made by the caller affect this holder.
        /// </summary>
        public ZoomableInstance[] GetAllZoomableInstances()
        {
            return zoomableInstances;
        }
    }
}
