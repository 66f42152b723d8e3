/*
 * A companion card's reward button that carries out the panel's current mode on the companion
 * behind the card. The panel calls Initialize with the mode on every re-layout. Pointer presses
 * are ignored in PREVIEW so nothing can be selected there. On confirm, a selected card raises the
 * change event, max-upgrades the card's companion, upgrades it by one, marks it for a starting
 * effect, or hands it to the duplicate reward, depending on the mode.
 */
using Astrea;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class CompanionPreviewRewardButton : RewardButton
    {
        [Header("Assets")]
        [SerializeField] CurrentCompanions currentCompanions = default;

        [Header("Components")]
        [SerializeField] CompanionRewardInstance companionRewardInstance = default;

        [Header("Events")]
        [SerializeField] GameObjectEvent OnChangeCompanionChosen = default;
        [SerializeField] CompanionDuplicateReward companionDuplicateReward = default;

        /// <summary>
        /// Set by CompanionPreviewPanel.Initialize and read by both overrides below.
        /// </summary>
        CompanionPreviewType companionPreviewType;

        public void Initialize(CompanionPreviewType companionPreviewType)
        {
            this.companionPreviewType = companionPreviewType;
        }

        /// <summary>
        /// Skipping the base handler in PREVIEW keeps the card from becoming selected.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if(companionPreviewType == CompanionPreviewType.PREVIEW)
            {
                return;
            }

            base.OnPointerDown(eventData);
        }

        /// <summary>
        /// Only a selected card acts. A mode with no case, such as PREVIEW, does nothing except dim
        /// the outline.
        /// </summary>
        public override void OnConfirmRewardButtonPressed()
        {
            if(selected)
            {
                switch (companionPreviewType)
                {
                    case CompanionPreviewType.CHANGESENTINEL:
                        OnChangeCompanionChosen.Raise(GetCompanionChosen());
                        break;
                    case CompanionPreviewType.MAXUPGRADE:
                        // Max upgrade works through the reward instance itself, while the other
                        // modes look up the companion's active GameObject.
                        companionRewardInstance.MaxUpgradeCompanion();
                        break;
                    case CompanionPreviewType.UPGRADE:
                        GetCompanionChosen().GetComponent<CompanionInitializer>().UpgradeCompanionXTimes(1);
                        break;
                    case CompanionPreviewType.ADDSTARTINGEFFECT:
                        GetCompanionChosen().GetComponent<CompanionInitializer>().CompanionChosenToAddStartingEffect();
                        break;
                    case CompanionPreviewType.DUPLICATESENTINEL:
                        companionDuplicateReward.OnDuplicateCompanionChosen(GetCompanionChosen());
                        break;
                }

                // Confirm only dims the outline and leaves selected set; the back handler below
                // clears both.
                SetOutlineBrightness(0);
            }
        }

        public void OnCompanionPreviewBackButtonPressed()
        {
            if(selected)
            {
                selected = false;
                SetOutlineBrightness(0);
            }
        }

        /// <summary>
        /// The index of the card's runtime companion is used directly into ActiveCompanions, so the
        /// two collections must keep the same order.
        /// </summary>
        GameObject GetCompanionChosen()
        {
            int companionIndex = currentCompanions.GetCompanionIndex(companionRewardInstance.RuntimeCompanion);      
            return currentCompanions.ActiveCompanions[companionIndex];
        }
    }
}
