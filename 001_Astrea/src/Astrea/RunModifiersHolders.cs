/*
 * Holds editor-assigned references to the modifier zoomable instances and the extra-modifiers
 * instance, and exposes them through getters that return the list itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class RunModifiersHolders : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private List<ZoomableInstance> modifiersZoomablesInstances;

        [SerializeField] private ZoomableInstance moreModifiersZoomablesInstances;

        public List<ZoomableInstance> ModifiersZoomablesInstances => modifiersZoomablesInstances;

        public ZoomableInstance MoreModifiersZoomablesInstances => moreModifiersZoomablesInstances;
    }
}
