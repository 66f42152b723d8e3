/*
 * Two-line description: discard one die from hand, then the wrapped action, lowercased at the
 * start inside the "if you do" phrase. The wrapped action takes both its amount and its bonus from
 * amountModified.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "DiscardDieWithActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/DiscardDieWithActionCustomDescription", order = 0)]
	public class DiscardDieWithActionCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			// The discard count is fixed at 1, regardless of amountModified.
			string discardString = GetDiscardDieFromHandDescription().Smart(1);

			BattleActions.DiscardWithActionAction discardWithActionAction = battleAction as BattleActions.DiscardWithActionAction;

			string insideActionText = discardWithActionAction.BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).LowercaseFirst();
			string insideActionString = localizationManager.GetLocalizedIfYouDo().Smart(insideActionText);

			return discardString + "\n" + insideActionString;
		}

		/// <summary>
		/// Virtual so subclasses can supply their own first-line text; the caller above formats it
		/// with 1.
		/// </summary>
		public virtual string GetDiscardDieFromHandDescription() { return localizationManager.GetLocalizedDiscardDieFromHand(); }
	}
}
