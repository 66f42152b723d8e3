/*
 * Old assembler option that grants a clearing reward while playing the assembler's skill
 * animation. First a return-from-fade action is registered that replays the skill animation and
 * redraws button 0. Then the fade is requested with a callback that clears the panel, and the base
 * sets the reward right after that request. The animation method is public, so
 * OldAssemblerGoldRewardEventAction reuses the same animation names.
 */
using UnityEngine;
using Spine.Unity;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OldAssemblerDuplicateCompanionRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/OldAssemblerDuplicateCompanionRewardEventAction")]
    public class OldAssemblerDuplicateCompanionRewardEventAction : RewardEventAction
    {
        [Header("Clearing Reward")]
        [SerializeField]
        CurrentCompanions currentCompanions;
        /// <summary>
        /// The two SpineAnimation fields below take their animation choices from this asset.
        /// </summary>
        [SerializeField]
        SkeletonDataAsset skeletonDataAsset;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string skillAnimationName;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string skillIdleAnimationName;
        [SerializeField]
        protected BoolActionEvent OnFadeEventsPanelWithAction;

        public override bool IsEventButtonEnabled()
        {
            // The button is disabled when no companion is active.
            return currentCompanions.ActiveCompanions.Count > 0;
        }

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                ChangeOldAssemblerSkeletonAnimation(eventButton);
                // Button 0 is redrawn with an empty description, whichever button was pressed.
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate, "", false, false);
            });
            OnFadeEventsPanelWithAction.Raise(false, () =>
            {
                eventsPanel.CleanEventDescriptionAndButtons(false);
            });
            base.ExecuteAction(eventButton);
        }

        public void ChangeOldAssemblerSkeletonAnimation(EventButton eventButton)
        {
            // Looks up EventSpritesSkeleton on the event sprite on each call and passes both
            // animation names to its coroutine on the shared coroutine handler.
            GalreNia.CoroutineHandler.Instance.Run(eventButton.EventsPanel.EventSpriteGameObject.GetComponent<EventSpritesSkeleton>().AfterStartingAnimationCoroutine(skillAnimationName, skillIdleAnimationName));
        }
    }
}
