/*
 * Each frame, passes a click handler to the input manager; a clicked object with an ActionInstance
 * on itself or a parent starts following the mouse.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = "ChooseActionStateMouseAction", menuName = "Data/Battle/Actions/ChooseActionStateMouse Action")]
    public class ChooseActionStateMouseAction : Action {
        public override void Execute(float d) {
            inputManager.MouseInput(PickUpDice, null);

            void PickUpDice(GameObject gameObject) {
                ActionInstance clickedAction = gameObject.GetComponentInParent<ActionInstance>();

                // Clicks on objects without an ActionInstance ancestor are ignored.
                if (clickedAction != null) {
                    clickedAction.StartFollowingMouse();
                }
            }
        }
    }
}
