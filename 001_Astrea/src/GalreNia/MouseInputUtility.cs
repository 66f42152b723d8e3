using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalreNia
{
    public static class MouseInputUtility
    {
        /// <summary>
        /// The UI objects under the mouse, topmost first; empty when there is no event system.
        /// </summary>
        public static List<RaycastResult> GetUIObjectsOverMouse()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            if (EventSystem.current == null) return results;
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            EventSystem.current.RaycastAll(pointerEventData, results);
            return results;
        }
    }
}
