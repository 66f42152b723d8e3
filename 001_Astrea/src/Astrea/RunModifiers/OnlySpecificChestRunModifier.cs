/*
 * Forces battle dice rewards to come from one configured clearing reward. GetBattleModifiedRewards
 * swaps the battle's dice rewards for the configured ones. The draft modifier also reads
 * DiceClearingReward to choose its own dice reward and tier.
 */
using GalreNia.ObjectManagement;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "OnlySpecificChestRunModifier", menuName = "Data/RunModifiers/OnlySpecificChestRunModifier", order = 0)]
    public class OnlySpecificChestRunModifier : RunModifier
    {
        private const string onlySpecificChestRunModifierBaseID = "OnlySpecificChestRunModifierBase";

        [Header("Specifics")]
        [SerializeField] DiceClearingReward diceClearingReward;
        [SerializeField] DiceTier diceTier;
        public DiceClearingReward DiceClearingReward => diceClearingReward;
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.OnlySpecificChestRunModifier = this;
        }

        /// <summary>
        /// Rewards with no dice reward are returned as the original array. Otherwise the first dice
        /// reward becomes the first configured reward. With two dice rewards, the entry after it
        /// takes the next configured reward, or is removed if none is left. With one, the next
        /// configured reward is inserted in front of it: configured [A, B] and [Gold, Dice] give
        /// [Gold, B, A]. With three or more, only the first is replaced.
        /// </summary>
        public Reward[] GetBattleModifiedRewards(Reward[] nonModifiedRewards)
        {
            // Copies the configured list so that taking rewards from it never alters the asset.
            var diceRewards = diceClearingReward.Rewards.DuplicateAsList();
            var rewards = nonModifiedRewards.DuplicateAsList();
            int diceRewardsCount = rewards.Count(item => item is DiceReward);
            if (diceRewardsCount == 0)
            {
                return nonModifiedRewards;
            }
            int firstItemIndex = rewards.FindIndex(item => item is DiceReward);
            rewards[firstItemIndex] = diceRewards.PopFirst();
            if (diceRewardsCount == 2)
            {
                if (diceRewards.Count > 0)
                {
                    rewards[firstItemIndex + 1] = diceRewards.PopFirst(); 
                }
                else
                {
                    rewards.RemoveAt(firstItemIndex + 1);
                }
            }
            else if (diceRewardsCount == 1 && diceRewards.Count > 0)
            {
                rewards.Insert(firstItemIndex, diceRewards.PopFirst());
            }
            return rewards.ToArray();
        }

        public override string GetLocalizedDescription()
        {
            return Smart.Format(localizationManager.GetLocalizedString(onlySpecificChestRunModifierBaseID), diceTier.GetLocalizedDiceTierWithDie());
        }
    }
}
