/*
 * Formats the raw description with two arguments: the configured refresh action's text for the
 * final amount, trimmed by RemoveLast, and the amount taken from amountModified.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "IndigoSoulCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/IndigoSoulCustomDescription", order = 0)]
	public class IndigoSoulCustomDescription : CustomBattleActionDescription
	{
		/// <summary>
		/// Refresh action asset set in the inspector; the passed battleAction is used only for the
		/// raw template.
		/// </summary>
		[SerializeField] private BattleActions.RefreshAction refreshAction;
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			return GetRawLocalizedDescription(battleAction).Smart(refreshAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified)).RemoveLast(), GetAmountWithoutEquation(amountModified));
		}
	}

}
