/*
 * Base for the joystick handlers: it gives access to the InputManager singleton and lets
 * subclasses react when the options menu opens and when play resumes.
 */
using UnityEngine;

namespace Astrea
{
    public class BaseJoystickInput : MonoBehaviour
    {
        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        protected virtual ZoomableInstance GetCurrentZoomableInstance()
        {
            return null;
        }

        /// <summary>
        /// Passing true highlights the subclass's current instance, but only while the joystick is
        /// in dynamic use. Passing false always unhighlights it.
        /// </summary>
        public virtual void CurrentZoomableInstanceOnMouseOverExit(bool value = true)
        {
            if (value)
            {
                if (!inputManager.IsJoystickBeingUsedDynamicInput())
                    return;
                GetCurrentZoomableInstance().OnMouseOver();
            }
            else
            {
                GetCurrentZoomableInstance().OnMouseExit();
            }
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable ties the hooks to the enabled flag, so
        /// each enable adds exactly one subscription, removed on the next disable.
        /// </summary>
        private void OnEnable()
        {
            inputManager.OnAfterOptionPressed += OnAfterOptionPressed;
            inputManager.OnAfterResumePressed += OnAfterResumePressed;
        }

        public virtual void OnAfterOptionPressed()
        {
        }

        public virtual void OnAfterResumePressed()
        {
        }

        private void OnDisable()
        {
            inputManager.OnAfterOptionPressed -= OnAfterOptionPressed;
            inputManager.OnAfterResumePressed -= OnAfterResumePressed;
        }
    }
}
