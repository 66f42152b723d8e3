/*
 * Removes dice rewards from battle rewards while active. The first dice reward is always removed,
 * and when there are exactly two, the entry after it goes as well.
 */
using GalreNia.ObjectManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "ScorchedBattlefieldRunModifier", menuName = "Data/RunModifiers/ScorchedBattlefieldRunModifier", order = 0)]
    public class ScorchedBattlefieldRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.ScorchedBattlefieldRunModifier = this;
        }

        /// <summary>
        /// Returns the original array when there are no dice rewards, otherwise a trimmed copy.
        /// </summary>
        public Reward[] GetBattleModifiedRewards(Reward[] nonModifiedRewards)
        {
            List<Reward> moddedRewards = nonModifiedRewards.DuplicateAsList();
            int diceRewardsCount = moddedRewards.Count(item => item is DiceReward);
            if (diceRewardsCount == 0)
            {
                return nonModifiedRewards;
            }

            int firstItemIndex = moddedRewards.FindIndex(item => item is DiceReward);
            // Removes the later index first so the earlier index still points at the same entry:
            // [Gold, Dice, Dice] loses index 2, then 1, leaving [Gold]. One, three or more dice
            // rewards take the else branch and lose only the first.
            if (diceRewardsCount == 2)
            {
                moddedRewards.RemoveAt(firstItemIndex + 1);
                moddedRewards.RemoveAt(firstItemIndex);
            }
            else
            {
                moddedRewards.RemoveAt(firstItemIndex);
            }
            return moddedRewards.ToArray();
        }
    }
}
