/*
 * Heart modification modifier that strips the recover-all-hearts reward from battle rewards, and
 * puts its variable amount into the description.
 */
using GalreNia.ObjectManagement;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "RestlessJourneyRunModifier", menuName = "Data/RunModifiers/RestlessJourneyRunModifier", order = 0)]
    public class RestlessJourneyRunModifier : HeartModificationRunModifier
    {
        [SerializeField] RecoverAllHeartsReward recoverAllHeartsReward;
        /// <summary>
        /// Registers under its own slot first, then the base registers the same asset as the heart
        /// modification modifier too.
        /// </summary>
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.RestlessJourneyRunModifier = this;
            base.Initialize();
        }

        /// <summary>
        /// Returns the original array when the reward is absent. Otherwise it returns a copy
        /// without it; only the first occurrence is removed, so [Heal, Gold, Heal] gives [Gold,
        /// Heal].
        /// </summary>
        public Reward[] GetBattleModifiedRewards(Reward[] nonModifiedRewards)
        {
            List<Reward> moddedRewards = nonModifiedRewards.DuplicateAsList();
            if (!moddedRewards.Contains(recoverAllHeartsReward))
            {
                return nonModifiedRewards;
            }
            moddedRewards.Remove(recoverAllHeartsReward);
            return moddedRewards.ToArray();
        }

        /// <summary>
        /// Fills in the variable amount whether or not the base enable flag is set.
        /// </summary>
        public override string GetLocalizedDescription()
        {
            return Smart.Format(localizedDescription, runModifierVariableAmount);
        }
    }
}
