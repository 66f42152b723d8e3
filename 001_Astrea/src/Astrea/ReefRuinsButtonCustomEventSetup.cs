/*
 * Button setup for the reef ruins event, shared by its three actions. The pressed-button
 * description is overridden with one fixed localized text for every button.
 * GetBaseButtonPressedEventDescription still exposes the base per-button text for actions that
 * need it after a fade. Three public methods play the vessel, star shards and crimson vault
 * animation pairs, each by passing its pair to one helper that runs the event sprite's skeleton
 * coroutine.
 */
using UnityEngine;

using Spine.Unity;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReefRuinsButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/ReefRuinsButtonCustomEventSetup")]
    public class ReefRuinsButtonCustomEventSetup : ButtonCustomEventSetup
    {
        const string reefRuinsButtonPressedEventDescriptionID = "ReefRuinsButtonPressedEventDescription";
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string vesselAnimationName;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string vesselIdleAnimationName;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string starShardsAnimationName;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string starShardsIdleAnimationName;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string crimsonVaultAnimationName;
        [SerializeField]
        [SpineAnimation(dataField = "skeletonDataAsset")]
        string crimsonVaultIdleAnimationName;

        /// <summary>
        /// buttonIndex is ignored, so every button gets the same text.
        /// </summary>
        public override string GetButtonPressedEventDescription(int buttonIndex)
        {
            return LocalizationManager.Instance.GetLocalizedString(reefRuinsButtonPressedEventDescriptionID);
        }

        /// <summary>
        /// Calls the base implementation directly, bypassing the override above. The crimson vault
        /// and lose-heart actions use it on their second step.
        /// </summary>
        public string GetBaseButtonPressedEventDescription(int buttonIndex)
        {
            return base.GetButtonPressedEventDescription(buttonIndex);
        }

        public void ChangeSkeletonAnimationVessel(EventButton eventButton)
        {
            ChangeSkeletonAnimation(eventButton, vesselAnimationName, vesselIdleAnimationName);
        }

        public void ChangeSkeletonAnimationStarShards(EventButton eventButton)
        {
            ChangeSkeletonAnimation(eventButton, starShardsAnimationName, starShardsIdleAnimationName);
        }

        public void ChangeSkeletonAnimationCrimsonVault(EventButton eventButton)
        {
            ChangeSkeletonAnimation(eventButton, crimsonVaultAnimationName, crimsonVaultIdleAnimationName);
        }

        /// <summary>
        /// Looks up EventSpritesSkeleton on the event sprite on each call and runs its coroutine on
        /// the shared coroutine handler.
        /// </summary>
        void ChangeSkeletonAnimation(EventButton eventButton, string skillAnimationNameExternal, string skillIdleAnimationNameExternal)
        {
            GalreNia.CoroutineHandler.Instance.Run(eventButton.EventsPanel.EventSpriteGameObject.GetComponent<EventSpritesSkeleton>().AfterStartingAnimationCoroutine(skillAnimationNameExternal, skillIdleAnimationNameExternal));
        }
    }
}
