/*
 * Produces a three-line description: discard the amount of dice from hand, gain the light shield
 * action for each die discarded, then draw the same amount.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "CleromancyCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/CleromancyCustomDescription", order = 0)]
	public class CleromancyCustomDescription : CustomBattleActionDescription
	{
        /// <summary>
        /// Localization key for the per-discarded-die wrapper text.
        /// </summary>
        private const string forEachDieDiscardedID = "ForEachDieDiscarded";

        public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			string discardString = localizationManager.GetLocalizedDiscardDieFromHand().Smart(GetFinalAmountWithoutEquation(amountModified));

			BattleActions.CleromancyAction ca = battleAction as BattleActions.CleromancyAction;

			// The inner text uses AmountOfLightShieldPerDice, not amountModified. A trailing dot
			// or comma is stripped before it goes into the wrapper, so the sentence does not end
			// with doubled punctuation.
			string lightShieldString = localizationManager.GetLocalizedString(forEachDieDiscardedID).Smart(ca.LightShieldAction.GetActionDescription(ca.AmountOfLightShieldPerDice).RemoveLastIfDotOrComma());

			string drawTheSameAmount = localizationManager.GetLocalizedDrawTheSameAmount();

			return discardString + "\n" + lightShieldString + "\n" + drawTheSameAmount;
		}
	}
}
