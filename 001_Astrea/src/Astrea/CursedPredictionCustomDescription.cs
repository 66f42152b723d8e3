/*
 * Describes two sub-actions on separate lines: the precision action first, described with no
 * value, then the hex action with the amount taken from amountModified.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "CursedPredictionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/CursedPredictionCustomDescription", order = 0)]
	public class CursedPredictionCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.CursedPredictionAction cursedPredictionAction = battleAction as BattleActions.CursedPredictionAction;
			// The precision line never receives amountModified; it always gets
			// EffectsValues.NO_VALUE.
			string precisionDescription = cursedPredictionAction.PrecisionAction.GetActionDescription(EffectsValues.NO_VALUE);
			string hexActionDescription = cursedPredictionAction.HexAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
			return precisionDescription + "\n" + hexActionDescription;
		}
	}
}
