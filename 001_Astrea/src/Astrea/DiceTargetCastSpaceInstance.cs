/*
 * One drop slot for a dice during a dice-targeted action. It holds at most one dice. Its placement
 * image stops taking raycasts while it is occupied and takes them again once the dice is removed.
 * Drops and removals are forwarded to the ChooseDiceAction of the current action instance, and the
 * cast button is toggled through a bool event. OnEnable clears the slot on each activation. Store
 * and cancel both send the slot back to the pool; cancel first returns its dice.
 */
using UnityEngine.UI;
using UnityEngine;
using GalreNia.Variables;
using GalreNia;
using Astrea.BattleActions;
using GalreNia.Events;

namespace Astrea
{
    public class DiceTargetCastSpaceInstance : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image dicePlacementImage;

        [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        [Header("Events")]
        [SerializeField] private BoolEvent OnToggleCastButton;

        private DiceInstance diceInstance;

        /// <summary>
        /// Fixed offset; DiceOffset exposes it read-only and this class never changes it.
        /// </summary>
        private Vector3 diceOffset = new Vector3(.25f, .1f, 0);

        public Vector3 DiceOffset { get => diceOffset; }

        public bool AlreadyHaveADiceInstance => diceInstance != null;

        /// <summary>
        /// Runs each time the slot is taken from the pool, so a reused slot starts empty and
        /// accepts drops again.
        /// </summary>
        private void OnEnable()
        {
            dicePlacementImage.raycastTarget = true;

            diceInstance = null;
        }

        /// <summary>
        /// Pass setDiceInstancePosition as false when the caller has already placed the dice.
        /// Otherwise InputManager derives its position from this slot's position.
        /// </summary>
        public void ActionDrop(DiceInstance diceInstance, bool setDiceInstancePosition = true)
        {
            ChooseDiceAction chooseDiceAction = actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;

            this.diceInstance = diceInstance;

            if(setDiceInstancePosition)
            {
                diceInstance.transform.position = ReferenceSingleton<InputManager>
                    .Instance.GetDiceOnTargetCastSpacePositionAdjustment(transform.position);
            }
            
            diceInstance.DicePlacedOnDiceTargetCastSpace(this);

            chooseDiceAction.DiceSelected(diceInstance);

            // The image stops taking raycasts so an occupied slot no longer receives further
            // drops.
            dicePlacementImage.raycastTarget = false;

            // Any drop enables the cast button.
            OnToggleCastButton.Raise(true);
        }

        /// <summary>
        /// Drops are accepted again at once. The cast button is turned off only when the action's
        /// DiceDeselectedTurnOffCastButton says so. With no action instance, only the image and the
        /// stored dice are reset.
        /// </summary>
        public void ActionRemoved(DiceInstance diceInstance)
        {
            dicePlacementImage.raycastTarget = true;

            ActionInstance actionInstance = actionInstanceReference.Value;

            if (actionInstance != null)
            {
                ChooseDiceAction chooseDiceAction = (actionInstance.ActionFace.BattleAction as ChooseDiceAction);

                Debug.Log("ACTION REMOVED: chooseDiceAction" + chooseDiceAction);

                chooseDiceAction.DiceDeselected(diceInstance);

                if (chooseDiceAction.DiceDeselectedTurnOffCastButton())
                {
                    OnToggleCastButton.Raise(false);
                }
            }
            else
            {
                Debug.Log("----- actionInstance form actionInstanceReference is NULL -----");
            }

            this.diceInstance = null;
        }

        /// <summary>
        /// The held dice, if any, has its link to this slot reset before the slot goes back to the
        /// pool.
        /// </summary>
        public void OnStoreDiceTargetCastSpaceInstance()
        {
            if (diceInstance != null)
            {
                diceInstance.ResetDiceTargetCastSpaceInstance();
            }

            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }

        /// <summary>
        /// A held dice is deselected from the action and animated back before the slot is stored.
        /// An empty slot is simply stored.
        /// </summary>
        public void OnCancelDiceTargetCastSpaceInstance()
        {
            if (diceInstance != null)
            {
                (actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction).DiceDeselected(diceInstance);

                diceInstance.GoBackToOriginalPositionAnimation(false);
            }

            OnStoreDiceTargetCastSpaceInstance();
        }
    }
}
