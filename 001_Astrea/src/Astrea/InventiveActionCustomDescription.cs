 /*
  * Two lines: discard a number of dice parsed from amountModified, then the wrapped action at its
  * fixed amount, placed inside the "for each die discarded" and "if you do" phrases.
  */
 using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "InventiveActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/InventiveActionCustomDescription", order = 0)]
	public class InventiveActionCustomDescription : WhereXTimesCustomDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			// int.Parse throws a FormatException when amountModified is not an integer string.
			string discardString = localizationManager.GetLocalizedDiscardDieFromHand().Smart(int.Parse(amountModified));

			BattleActions.DiscardWithActionAction dwaa = battleAction as BattleActions.DiscardWithActionAction;

			// Uses FixedActionAmount, not amountModified.
			string insideActionText = dwaa.BattleAction.GetActionDescription(dwaa.FixedActionAmount).RemoveLast().LowercaseFirst();
			string insideActionString = localizationManager.GetLocalizedIfYouDo().Smart(localizationManager.GetLocalizedString("ForEachDieDiscarded").Smart(insideActionText.RemoveLastIfDotOrComma()));

			return discardString + "\n" + insideActionString;
		}
	}
}
