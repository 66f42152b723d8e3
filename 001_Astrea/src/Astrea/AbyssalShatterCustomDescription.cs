/*
 * Builds the card text for an AbyssalShatterAction as three lines: the purify sub-action's
 * description, this asset's localized template filled with the modified amount, and the lose-heart
 * sub-action's description.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AbyssalShatterCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/AbyssalShatterCustomDescription", order = 0)]
    public class AbyssalShatterCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            AbyssalShatterAction abyssalShatterAction = battleAction as AbyssalShatterAction;

            string purifyYourAnchorDescription = abyssalShatterAction.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
            string loseHeartDescription = abyssalShatterAction.LoseHeartAction.GetActionDescription(EffectsValues.NO_VALUE);

            // The template gets the whole amountModified string, equation included, while the
            // purify line above gets it split into base and bonus parts.
            return purifyYourAnchorDescription + "\n" + Smart.Format(GetRawLocalizedDescription(abyssalShatterAction), amountModified) + "\n" + loseHeartDescription;
        }
    }
}
