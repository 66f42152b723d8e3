/*
 * Extends the minimum-astrium description with one more line. That line is the cast-orb phrase
 * filled with the star ability's sprite and its name without modifiers, wrapped in an "X times"
 * phrase using the action's karmic orb activation count.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(KarmicExchangeActionCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(KarmicExchangeActionCustomDescription))]
    public class KarmicExchangeActionCustomDescription : BattleActionWithMinimumAstriumActionCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var karmicExchangeAction = battleAction as KarmicExchangeAction;
            string corruptedActionWithActionWord = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(), StringExtensions.GetSpriteText(karmicExchangeAction.StarAbility.StarAbilityID) + karmicExchangeAction.StarAbility.GetLocalizedNameWithoutModifiers());
            corruptedActionWithActionWord = localizationManager.GetLocalizedXTimesFormatted(corruptedActionWithActionWord, karmicExchangeAction.KarmicOrbActivationAmount);

            // All inherited lines (requirement, wrapped action, cost and gain) come first, and the
            // orb line is added last.
            return base.GetActionDescription(amountModified, battleAction) + "\n" + corruptedActionWithActionWord;
        }
    }
}
