/*
 * Formats the raw description with four arguments: the purify text wrapped in "if you do", the hex
 * die tag's name, the amount, and ParalyzedHexDieAdditionalTimes.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "MoonBathCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/MoonBathCustomDescription", order = 0)]
	public class MoonBathCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.MoonBathAction moonBathAction = battleAction as BattleActions.MoonBathAction;

			// The purify action receives both the amount and the bonus from amountModified, and is
			// lowercased so it reads mid-sentence.
			string purifyActionText = moonBathAction.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).LowercaseFirst();

			return GetRawLocalizedDescription(battleAction).Smart(localizationManager.GetLocalizedIfYouDo().Smart(purifyActionText), moonBathAction.TagHexDie.GetTagName(), GetAmountWithUnlockablesModification(amountModified), moonBathAction.ParalyzedHexDieAdditionalTimes);
		}
	}
}
