using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "CursedPredictionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/CursedPredictionCustomDescription", order = 0)]
	public class CursedPredictionCustomDescription : CustomBattleActionDescription
	{
		/// <summary>
		/// Precision is described with no value, and only the hex line carries the amount.
		/// </summary>
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.CursedPredictionAction cpa = battleAction as BattleActions.CursedPredictionAction;
			string precisionDescription = cpa.PrecisionAction.GetActionDescription(EffectsValues.NO_VALUE);
			string hexActionDescription = cpa.HexAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
			return precisionDescription + "\n" + hexActionDescription;
		}
	}
}
