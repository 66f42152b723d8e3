/*
 * Overrides only the raw description used by the multiplier base class, so the for-each part names
 * a count of dice: dice in hand or dice you own, either of an exact named kind or of a dice tier.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyCorruptDiceAmountBasedCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/PurifyCorruptDiceAmountBasedCustomDescription", order = 0)]
    public class PurifyCorruptDiceAmountBasedCustomDescription : PurifyCorruptWithMultiplierCustomDescription
    {
        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            PurifyCorruptDiceAmountBasedAction purifyCorruptDiceAmountBasedAction = battleAction as PurifyCorruptDiceAmountBasedAction;
            // GetDiceAmountOnlyFromHand picks the in-hand phrase over die-you-own, and ExactName
            // picks the ExactNameID string over the tier's localized name.
            return Smart.Format(purifyCorruptDiceAmountBasedAction.GetDiceAmountOnlyFromHand ? localizationManager.GetLocalizedInYourHand(true) : localizationManager.GetLocalizedDieYouOwn(false),
                purifyCorruptDiceAmountBasedAction.ExactName ? localizationManager.GetLocalizedString(purifyCorruptDiceAmountBasedAction.ExactNameID) : purifyCorruptDiceAmountBasedAction.DiceTier.GetLocalizedDiceTierWithDie());
        }
    }
}
