/*
 * Star-requirement description whose action text comes from a referenced EffectCustomDescription
 * asset, with the amount and action passed through unchanged.
 */
using UnityEngine;
using UnityEngine.Localization;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EffectStarRequirementCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/EffectStarRequirementCustomDescription", order = 0)]
    public class EffectStarRequirementCustomDescription : StarRequirementCustomDescription
    {
        /// <summary>
        /// Assigned in the inspector; GetActionLocalizedDescription delegates to it, so it must be
        /// set before any description is produced.
        /// </summary>
        [SerializeField]
        private EffectCustomDescription effectCustomDescription;

        protected override string GetActionLocalizedDescription(string amountModified, BattleAction battleAction)
        {
            return effectCustomDescription.GetActionDescription(amountModified, battleAction);
        }
    }
}
