/*
 * Describes a receive-style purify or corrupt action by filling the action's Receive description
 * key with the amount and placing the result in the target's Receive phrase.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyCorruptReceiveCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PurifyCorruptReceiveCustomDescription", order = 0)]
    public class PurifyCorruptReceiveCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // [x Purify/Corrupt] receives [x Purify/Corrupt]
            string target = battleAction.TargetData.TargetCorruptPurifyID + "Receive";
            string rawLocalizedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription + "Receive");
            // The empty-value marker or "-1" turns into the localized X.
            if (amountModified == EffectsValues.NO_VALUE_STRING || amountModified == "-1")
            {
                amountModified = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX();
            }

            // "-4" leaves the {0} placeholder unformatted; unlike the plain purify description, no
            // wording is stripped.
            if(amountModified != "-4")
            {
                rawLocalizedDescription = Smart.Format(rawLocalizedDescription, amountModified);
            }

            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(target), rawLocalizedDescription);
        }
    }
}
