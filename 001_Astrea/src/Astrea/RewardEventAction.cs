/*
 * Base event action that hands a ClearingReward to the map handler. ExecuteAction optionally
 * toggles the purple transition background on the button and then sets the reward. Derived actions
 * call it directly or from a fade callback. The result text lists every reward name.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/RewardEventAction")]
    public class RewardEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField]
        protected ClearingReward clearingReward;
        [SerializeField]
        bool raiseBackgroundPurpleForTransitionIgnoreParentGroups;
        [SerializeField]
        protected bool addDotAtTheEnd;
        /// <summary>
        /// Read from the AssetsReference singleton on each access rather than stored.
        /// </summary>
        protected MapHandler mapHandler => AssetsReference.Instance.MapHandler;

        public override void ExecuteAction(EventButton eventButton)
        {
            if (raiseBackgroundPurpleForTransitionIgnoreParentGroups)
            {
                eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
            }
            mapHandler.SetClearingReward(clearingReward, true);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Names are joined with newlines and no trailing newline: rewards A and B give "A\nB",
            // and an empty reward list gives an empty string.
            var finalText = "";
            for (int i = 0; i < clearingReward.Rewards.Length; i++)
            {
                string rewardName = clearingReward.Rewards[i].RewardName;
                if (addDotAtTheEnd)
                {
                    // When enabled, each name goes through the localized dot format before
                    // joining.
                    rewardName = string.Format(LocalizationManager.Instance.GetLocalizedDotAtTheEndFormat(), rewardName);
                }
                finalText += rewardName;
                if (i < clearingReward.Rewards.Length - 1)
                {
                    finalText += "\n";
                }
            }
            return finalText;
        }
    }
}
