/*
 * Base class for descriptions of actions that purify and then state a minimum-wave requirement.
 * The purify line comes first. The requirement line uses the WaveRequirement template, with the
 * wave cost and enemy effect clauses, when WaveCost is above zero, and the WaveRequirementNoCost
 * template otherwise. Subclasses fill the extra slot through GetExtraActionDescription.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{

    public class PurifyMinimunWaveCustomDescription : CustomBattleActionDescription
    {
        private const string waveRequirementID = "WaveRequirement";
        private const string waveRequirementNoCostID = "WaveRequirementNoCost";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurifyMinimunWaveBaseAction purifyYourAnchor = battleAction as PurifyMinimunWaveBaseAction;

            string purifyAction = purifyYourAnchor.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));

            if (purifyYourAnchor.WaveCost > 0)
            {
                string localizedRequirement = localizationManager.GetLocalizedString(waveRequirementID);

                // Template arguments in order: {0} minimum wave, {1} subclass extra text, {2} the
                // then-decrease clause for WaveEffect and WaveCost, {3} the enemy effect clause
                // with WaveAmountToApply and the effect name.
                return purifyAction + "\n" + Smart.Format(localizedRequirement, purifyYourAnchor.MinimunWaveAmount, GetExtraActionDescription(battleAction, amountModified), localizationManager.GetLocalizedThenDecreaseEffect(purifyYourAnchor.WaveEffect, purifyYourAnchor.WaveCost, false), Smart.Format(localizationManager.GetLocalizedString("ThatEnemyEffect"), purifyYourAnchor.WaveAmountToApply, purifyYourAnchor.WaveEffectAction.Effect.GetEffectName()));
            }
            else
            {
                string localizedRequirement = localizationManager.GetLocalizedString(waveRequirementNoCostID);

                // A WaveCost of zero or below reaches this branch, whose template takes only the
                // minimum wave and the extra text.
                return purifyAction + "\n" + Smart.Format(localizedRequirement, purifyYourAnchor.MinimunWaveAmount, GetExtraActionDescription(battleAction, amountModified));
            }
        }

        /// <summary>
        /// Returns an empty string, so the extra placeholder stays blank unless a subclass
        /// overrides this method.
        /// </summary>
        protected virtual string GetExtraActionDescription(BattleAction battleAction, string amountModified)
        {
            return "";
        }
    }
}
