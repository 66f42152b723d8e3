/*
 * Hover highlighting for the dice cast state. Each frame it takes the topmost UI object under the
 * mouse and treats it as hovered if it belongs to a die that passes its choose-dice checks, or if
 * it contains a DicePlacement. Entering a hover highlights the action instance being cast and
 * leaving restores it. previouslyRaycastResult remembers the hovered object and is cleared at
 * state start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GalreNia;
using GalreNia.Events;
using Astrea.BattleActions;
using Astrea.GameElements;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "OnMouseOverDiceTargetCastState", menuName = "Data/Battle/Actions/OnMouseOverDiceTargetCastState")]
    public class OnMouseOverDiceTargetCastState : Action
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnSetTransitionOutlineLayerYellowHighlightColor;

        [System.NonSerialized] private GameObject previouslyRaycastResult = null;

        public void OnReset()
        {
            previouslyRaycastResult = null;
        }
        public override void OnStartState()
        {
            base.OnStartState();
            OnReset();
        }

        public override void Execute(float d)
        {
            List<RaycastResult> results = MouseInputUtility.GetUIObjectsOverMouse();

            GameObject currentobjectmouseOn = null;
            if(results.Count > 0)
            {
                RaycastResult currentobjectonresult = results.First();
                DiceInstance diceInstance = currentobjectonresult.gameObject.GetComponentInParent<DiceInstance>();
                if (diceInstance != null)
                {
                    // The die's own ChooseDiceActionInstanceReference supplies the action and its
                    // dice logic. The die counts only if the action's condition holds and its
                    // draggable states match, with false passed as the extra argument.
                    ChooseDiceAction diceAction = diceInstance.ChooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;
                    DiceActionLogic_ChooseDice diceActionLogic_ChooseDiceState = diceAction.GetDiceActionLogic(diceInstance.ChooseDiceActionInstanceReference.Value.ActionFace.ModifiedActionValue) as DiceActionLogic_ChooseDice;


                    if (diceAction.CheckCondition(diceInstance) && diceInstance.CheckPointAndClickDraggableStates(diceActionLogic_ChooseDiceState.ChooseDicesState,false))
                    {
                        currentobjectmouseOn = diceInstance.gameObject;
                    }

                }


                // A DicePlacement found on the same object takes precedence over a die match.
                DicePlacement diceplacement = currentobjectonresult.gameObject.GetComponentInChildren<DicePlacement>();

                if (diceplacement != null)
                {
                    currentobjectmouseOn = diceplacement.gameObject;
                }

            }




            // Highlights only when nothing was hovered before. For example, moving from placement
            // A straight to placement B calls OnMouseExit on the frame of the change and clears
            // the memory, then calls OnMouseOver for B on the next frame.
            if (currentobjectmouseOn != null && previouslyRaycastResult == null)
            {
                OnMouseOver();
                previouslyRaycastResult = currentobjectmouseOn;
            }

            if (previouslyRaycastResult != null && previouslyRaycastResult != currentobjectmouseOn)
            {
                OnMouseExit();
                previouslyRaycastResult = null;
            }
        }

        /// <summary>
        /// Without an action instance nothing is highlighted. A DiceInstance raises the yellow
        /// outline event, and any other instance is handled as a RuneInstance.
        /// </summary>
        private void OnMouseOver()
        {
            if (actionInstance == null)
            {
                return;
            }

            if (actionInstance is DiceInstance)
            {
                OnSetTransitionOutlineLayerYellowHighlightColor.Raise();
            }
            else
            {
                //Rune Instance

                (actionInstance as RuneInstance).HighlightRuneInstance();
            }

        }

        /// <summary>
        /// Dice have their outline layer recomputed, and any other instance has its rune highlight
        /// removed.
        /// </summary>
        private void OnMouseExit()
        {
            if (actionInstance == null)
            {
                return;
            }

            if (actionInstance is DiceInstance)
            {
                (actionInstance as DiceInstance).UpdateTransitionOutlineLayer();
            }
            else
            {
                //Rune Instance

                (actionInstance as RuneInstance).RemoveHighlightRuneInstance();
            }

        }

    }
}
