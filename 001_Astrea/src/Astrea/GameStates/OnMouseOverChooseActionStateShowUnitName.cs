/*
 * Each frame, fades in the name tooltip of the target under the mouse and fades it out when the
 * pointer leaves it.
 */
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea.GameStates {
    [CreateAssetMenu(menuName = "Data/Battle/Actions/OnMouseOverChooseActionStateShowUnitName")]
    public class OnMouseOverChooseActionStateShowUnitName : Action {
        [System.NonSerialized]
        private TargetInstance previouslyRaycastResult = null;
        
        /// <summary>
        /// Forgets the tracked target without fading its tooltip.
        /// </summary>
        public void OnReset() {
            previouslyRaycastResult = null;
        }

        public override void Execute(float d) {
            var _uiObjectsOverMouse = MouseInputUtility.GetUIObjectsOverMouse();

            TargetInstance _targetInstance = null;

            // Only the first UI object returned is checked.
            if (_uiObjectsOverMouse.Count > 0) {
                _targetInstance = _uiObjectsOverMouse.First().gameObject.GetComponentInParent<TargetInstance>();
            }
            
            // Fades in only when nothing is tracked; moving straight from target A to B fades A
            // out this frame and fades B in on the next frame.
            if (_targetInstance != null && previouslyRaycastResult == null) {
                CheckOnMouseOver();
            }
            
            CheckOnMouseExit();

            void CheckOnMouseExit() {
                if (previouslyRaycastResult != null && previouslyRaycastResult != _targetInstance) {
                    previouslyRaycastResult.FadeTooltipName(false, true);
                    previouslyRaycastResult = null;
                }
            }

            void CheckOnMouseOver() {
                _targetInstance.FadeTooltipName(true, true);
                previouslyRaycastResult = _targetInstance;
            }
        }
    }
}
