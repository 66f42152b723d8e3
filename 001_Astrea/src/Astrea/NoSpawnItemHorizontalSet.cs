/*
 * Adds keyboard and joystick inspection for sets whose zoomable instances already exist in the
 * scene. It moves a single-row cursor left and right and hovers one instance at a time.
 */
using GalreNia.Events;
using UnityEngine;
using System.Linq;

namespace Astrea
{
    public abstract class NoSpawnItemHorizontalSet<T> : HorizontalSet<T,ZoomableInstance>
    {
        /// <summary>
        /// Returns true only when stepping left past index 0, which also ends inspection. Cancel,
        /// select or inspect end inspection too, but return false.
        /// </summary>
        public override bool UpdateInspection()
        {
            if (inputManager.GetHorizontalAxisLeft())
            {
                if (currentZoomableInstance != null)
                {
                    currentZoomableInstance.OnMouseExit();
                }

                currentZoomableInstanceIndex--;

                if (currentZoomableInstanceIndex < 0)
                {
                    DisableInspection();

                    return true;
                }

                currentZoomableInstance = zoomableInstances[currentZoomableInstanceIndex];
                currentZoomableInstance.OnMouseOver();
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (currentZoomableInstance != null)
                {
                    currentZoomableInstance.OnMouseExit();
                }

                currentZoomableInstanceIndex++;

                // Moving right stops at the last instance instead of wrapping. With 3 instances,
                // index 2 becomes 3 and is clamped back to 2, so the same instance is exited and
                // hovered again.
                if (currentZoomableInstanceIndex >= zoomableInstances.Count)
                {
                    currentZoomableInstanceIndex = zoomableInstances.Count - 1;                   
                }

                currentZoomableInstance = zoomableInstances[currentZoomableInstanceIndex];
                currentZoomableInstance.OnMouseOver();
            }
            else if (inputManager.GetCancelButtonUp() || inputManager.GetSelectButtonUp() || inputManager.GetInspectButtonUp())
            {
                DisableInspection();
            }

            return false;
        }

        /// <summary>
        /// The items form one row, so the vertical count is fixed at 1.
        /// </summary>
        public override int GeVerticalCount()
        {
            return 1;
        }
    }
}
