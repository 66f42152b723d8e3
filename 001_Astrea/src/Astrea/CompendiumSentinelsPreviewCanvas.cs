/*
 * Drives the compendium's sentinel preview. A single CompanionRewardInstance is toggled between a
 * dice side and a companion side, and the switch button is set to offer the other side. Hover and
 * click both reinitialize the reward for a new companion and give it the reward's current level.
 * Both keep whichever side was showing before. Only a click remembers the companion and its state,
 * which lets ShowLastSentinel restore it. currentPreviewRuntimeCompanion marks what is drawn, so
 * repeated calls for the same companion skip the rebuild.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class CompendiumSentinelsPreviewCanvas : MonoBehaviour
    {
        [SerializeField]
        SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;
        /// <summary>
        /// One shared reward instance serves every previewed companion and is reinitialized on each
        /// change.
        /// </summary>
        [SerializeField]
        private CompanionRewardInstance companionReward;
        RuntimeCompanion currentClickedRuntimeCompanion;
        CompendiumItemState currentClickedCompendiumItemState;
        RuntimeCompanion currentPreviewRuntimeCompanion;
        public RuntimeCompanion CurrentClickedRuntimeCompanion => currentClickedRuntimeCompanion;

        public void ShowLastSentinel()
        {
            if (currentClickedRuntimeCompanion != null
				&& currentClickedRuntimeCompanion != currentPreviewRuntimeCompanion)
            {
                OnShowCompanionPreview(currentClickedRuntimeCompanion, currentClickedCompendiumItemState);
			}
        }

        public void OnMouseOverToShowSentinelPreview(RuntimeCompanion value, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // Hovering the drawn companion does nothing at all, while clicking it still records it
            // as clicked.
            if (currentPreviewRuntimeCompanion == value)
            {
                return;
            }
           
            // Read before OnHideCompanionPreview, which resets the reward the same way
            // ShowSentinel does. Reading it afterwards would lose the side the user had chosen.
            bool shouldShowSentinelInstead = companionReward.ShowingCompanion;

            companionReward.gameObject.SetActive(true);
            OnHideCompanionPreview();
            // Writes into the passed companion so it previews at the level currently selected on
            // the reward.
            value.CompanionLevel = companionReward.CurrentLevel; 
            companionReward.InitializeCompanionReward(value, true, false, compendiumItemState,  CompanionPreviewType.PREVIEW);
            currentPreviewRuntimeCompanion = value;

            if (!shouldShowSentinelInstead)
            {
                ShowDice(compendiumItemState);
            }
        }

        public void ShowDice(CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            companionReward.ToggleDiceAndCompanion(true, compendiumItemState);
            switchBetweenDiceCompanionButton.SetToShowSentinel();
        }

        public void ShowSentinel()
        {
            companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            switchBetweenDiceCompanionButton.SetToShowDice();
        }

        public void OnShowCompanionPreview(RuntimeCompanion value, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (currentPreviewRuntimeCompanion != value)
            {
                companionReward.gameObject.SetActive(true);
                bool wasShowingSentinel = companionReward.ShowingCompanion;
                OnHideCompanionPreview();
               
                value.CompanionLevel = companionReward.CurrentLevel;
                companionReward.InitializeCompanionReward(value, true, false, compendiumItemState, CompanionPreviewType.PREVIEW);
                currentPreviewRuntimeCompanion = value;

                if (!wasShowingSentinel)
                {
                    ShowDice(compendiumItemState);
                }
            }

            // Recorded even when no redraw happened, so a click on the already-hovered companion
            // still becomes the one ShowLastSentinel restores.
            currentClickedCompendiumItemState = compendiumItemState;
            currentClickedRuntimeCompanion = value;
        }

        /// <summary>
        /// Leaves the reward object active. It calls ToggleDiceAndCompanion with false and sets the
        /// button to offer dice, matching ShowSentinel.
        /// </summary>
        public void OnHideCompanionPreview()
        {
            switchBetweenDiceCompanionButton.SetToShowDice();
            companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
        }

        /// <summary>
        /// The dice side uses the clicked companion's state, not the hovered one's. The switch
        /// button's label is not updated here.
        /// </summary>
        public void SwitchBetweenDiceAndCompanion()
        {
            if (companionReward.ShowingCompanion)
            {
                companionReward.ToggleDiceAndCompanion(true, currentClickedCompendiumItemState);
            } else
            {
                companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            }
        }
    }
}
