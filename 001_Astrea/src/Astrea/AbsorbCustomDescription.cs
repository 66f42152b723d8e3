/*
 * Builds an absorb action's text as two lines: its own localized description formatted with the
 * amount, then the nested action face's description, lowercased at the start and wrapped in the
 * "if you do" phrase.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "AbsorbCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sentinel/AbsorbCustomDescription", order = 0)]
	public class AbsorbCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.AbsorbAction absorbAction = battleAction as BattleActions.AbsorbAction;

			// battleAction must be an AbsorbAction; otherwise the as cast yields null and this
			// line throws.
			string returnString = localizationManager.GetLocalizedIfYouDo().Smart(absorbAction.ActionFace.BattleAction.GetActionDescription(absorbAction.ActionFace.ActionValue).LowercaseFirst());

			return GetRawLocalizedDescription(battleAction).Smart(GetAmountWithoutEquation(amountModified)) + "\n" + returnString;
		}
	}
}
