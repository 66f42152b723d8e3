/*
 * Builds the localized text for a HexAction that adds dice. It chooses one of two templates from
 * the action's Bag flag and fills it with an amount and a die name. The amount strings "-1" and
 * "-3" get special handling.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AddDieOnPoolActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/AddDieOnPoolActionCustomDescription", order = 0)]
    public class AddDieOnPoolActionCustomDescription : CustomBattleActionDescription
    {
        private const string hexIntoDrawPoolID = "HexIntoDrawPool";
        private const string hexIntoDiscardID = "HexIntoDiscard";
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            HexAction hexAction = battleAction as HexAction;

            // When Bag is true the "HexIntoDrawPool" template is used, otherwise "HexIntoDiscard".
            string toReturn = localizationManager.GetLocalizedString(hexAction.Bag ? hexIntoDrawPoolID : hexIntoDiscardID);

            GetAmountWithUnlockablesModification(amountModified);


            // With UseDiceOfForDescription set, DiceName loses every "Die" and gains "_N" to form
            // a localization key, so "FireDie" becomes "Fire_N", which then fills the "DiceOf"
            // template. Otherwise the name comes from the tag.
            string diceName = hexAction.UseDiceOfForDescription ? Smart.Format(localizationManager.GetLocalizedString("DiceOf"), localizationManager.GetLocalizedString(hexAction.DiceName.Replace("Die", "") + "_N")) :
                hexAction.TagHexDie.GetTagName();

            // "-1" fills the template with the placeholder number, then swaps that number's text
            // for the localized X.
            if (amountModified == "-1")
            {
                return Smart.Format(toReturn, GetNumberToReplaceWithX(), diceName).Replace(GetNumberToReplaceWithX().ToString(), localizationManager.GetLocalizedX());
            }
            else if(amountModified == "-3")
            {
                // "-3" removes the placeholder number entirely, first together with a following
                // space and then bare.
                return Smart.Format(toReturn, GetNumberToReplaceWithX(), diceName).Replace(GetNumberToReplaceWithX().ToString() + " ", "").Replace(GetNumberToReplaceWithX().ToString(), "");
            }
            // The amount shown is the part before any "(", so "5(3+2)" shows 5.
            return Smart.Format(toReturn, GetFinalAmountWithoutEquation(amountModified), diceName);
        }
    }
}
