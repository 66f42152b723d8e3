/*
 * Thins out battle rewards while active: a reward list with exactly two dice rewards loses one of
 * them, and every other list passes through untouched.
 */
using GalreNia.ObjectManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "DiceShortageRunModifier", menuName = "Data/RunModifiers/DiceShortageRunModifier", order = 0)]
    public class DiceShortageRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.DiceShortageRunModifier = this;
        }

        /// <summary>
        /// Works on a copy, so the caller's array is never changed; with no dice rewards the
        /// original array itself is returned. Only a count of exactly two triggers the removal: the
        /// entry right after the first dice reward goes, e.g. [Gold, Dice, Dice] becomes [Gold,
        /// Dice]. One, three or more dice rewards return an unchanged copy.
        /// </summary>
        public Reward[] GetBattleModifiedRewards(Reward[] nonModifiedRewards)
        {
            List<Reward> moddedRewards = nonModifiedRewards.DuplicateAsList();
            int diceRewardsCount = moddedRewards.Count(item => item is DiceReward);
            if (diceRewardsCount == 0)
            {
                return nonModifiedRewards;
            }

            if (diceRewardsCount == 2)
            {
                int firstItemIndex = moddedRewards.FindIndex(item => item is DiceReward);
                moddedRewards.RemoveAt(firstItemIndex + 1);
            }
            return moddedRewards.ToArray();
        }
    }
}
