/*
 * Builds a purify-or-corrupt phrase for a PurifyCorruptXTimesAction and wraps it in a localized
 * X-times sentence. The phrase is the Purify_D or Corrupt_D template filled with the final amount,
 * nested inside the target wording from the linked PurifyCorruptCustomDescription.
 */
using UnityEngine;
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TwinSmashCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/TwinSmashCustomDescription", order = 0)]
    public class TwinSmashCustomDescription : CustomBattleActionDescription
    {
        [SerializeField] private PurifyCorruptCustomDescription purifyCorruptCustomDescription;
        [SerializeField] private bool purify;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurifyCorruptXTimesAction action = battleAction as PurifyCorruptXTimesAction;

            string localizedAction = localizationManager.GetLocalizedString(purify ? "Purify_D" : "Corrupt_D");
            localizedAction = Smart.Format(purifyCorruptCustomDescription.GetTargetCorruptPurifyLocalized(battleAction).RemoveLast(), Smart.Format(localizedAction, GetFinalAmountWithoutEquation(amountModified)));

            // Both items of the GetTimesAmount tuple go to the X-times formatter, and the method
            // is called once for each item.
            return localizationManager.GetLocalizedXTimesFormatted(localizedAction, action.GetTimesAmount().Item1, action.GetTimesAmount().Item2);
        }
    }
}
