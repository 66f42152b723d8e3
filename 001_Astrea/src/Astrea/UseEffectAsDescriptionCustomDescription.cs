/*
 * Describes the action through a configured Effect, showing the stripped final amount; the battle
 * action itself is never read.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "UseEffectAsDescriptionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/UseEffectAsDescriptionCustomDescription", order = 0)]
    public class UseEffectAsDescriptionCustomDescription : CustomBattleActionDescription
    {
        /// <summary>
        /// Set in the inspector; its GetEffectDescription supplies the whole text.
        /// </summary>
        [SerializeField] private Effect effect;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            int amount = GetFinalAmountWithoutEquation(amountModified);
            return effect.GetEffectDescription(amount);
        }
    }
}
