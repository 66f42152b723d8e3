/*
 * Describes a sands-of-time gain where X is one plus chanting, followed by the chanting gain line,
 * which uses the stripped modified amount.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "QuicksandDanceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/QuicksandDanceCustomDescription", order = 0)]
    public class QuicksandDanceCustomDescription : GainSandsOfTimeBasedWhereXCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string onePlusChantingText = localizationManager.GetLocalizedOnePlusChanting();
            var chantingDescription = (battleAction as QuicksandDanceAction).GainChantingEffectAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
            // The where-X line comes first; the base helper builds the sands-of-time text inside
            // it from the action's gain effect.
            return GetFormattedDescription(battleAction, onePlusChantingText) + "\n" + chantingDescription;
        }
    }
}
