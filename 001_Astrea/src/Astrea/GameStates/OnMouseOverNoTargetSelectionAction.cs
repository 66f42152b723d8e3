/*
 * Highlights the action instance while the pointer is inside the input manager's cast range. Each
 * frame the range check is compared with the stored state, so OnMouseOver and OnMouseExit run only
 * when it changes. Subclasses extend both hooks to highlight their targets as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GalreNia;
using GalreNia.Events;
using Astrea.BattleActions;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "OnMouseOverNoTargetSelectionAction", menuName = "Data/Battle/Actions/OnMouseOverNoTargetSelectionAction")]
    public class OnMouseOverNoTargetSelectionAction : Action
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnSetTransitionOutlineLayerYellowHighlightColor;

        /// <summary>
        /// highlight holds this frame's range result. alreadyHighlighted records that OnMouseOver
        /// has run without a matching OnMouseExit.
        /// </summary>
        private bool highlight;
        private bool alreadyHighlighted;

        protected virtual void OnMouseOver()
        {
            if (actionInstance == null)
            {
                return;
            }

            // A DiceInstance raises the yellow outline event, and any other instance is handled as
            // a rune.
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

        protected virtual void OnMouseExit()
        {
            if (actionInstance == null)
            {
                return;
            }

            // Dice have their outline layer recomputed rather than simply being un-highlighted.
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

        public override void Execute(float d)
        { 
            highlight = inputManager.IsMouseOrTouchOnCastRange();

            // For example, being inside the range for three frames and then outside gives one
            // OnMouseOver on the first frame and one OnMouseExit on the fourth.
            if (highlight && !alreadyHighlighted)
            {
                OnMouseOver();
                alreadyHighlighted = true;
            }

            if (alreadyHighlighted && !highlight)
            {
                OnMouseExit();
                alreadyHighlighted = false;
            }

        }

    }
}
