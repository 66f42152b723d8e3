/*
 * Describes an action that pairs an effect with a die draw, giving one line per sub-action joined
 * by a newline; InvertDescriptions decides which line comes first.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "ApplyEffectDrawDieCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/ApplyEffectDrawDieCustomDescription", order = 0)]
	public class ApplyEffectDrawDieCustomDescription : CustomBattleActionDescription
    {
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.ApplyEffectDrawDieAction applyEffectDrawDieAction = battleAction as BattleActions.ApplyEffectDrawDieAction;

			// UsedAmountForDraw swaps which sub-action gets the caller's amount. When true, the
			// draw shows the amount and the effect shows DrawDiceAmount; when false, the reverse.
			bool useAmountForDraw = applyEffectDrawDieAction.UsedAmountForDraw;

			string completeEffectString = applyEffectDrawDieAction.EffectAction.GetActionDescription(useAmountForDraw ? applyEffectDrawDieAction.DrawDiceAmount : GetAmountWithoutEquation(amountModified));

			string completeDrawString = applyEffectDrawDieAction.DrawAction.GetActionDescription(useAmountForDraw ? GetAmountWithoutEquation(amountModified) : applyEffectDrawDieAction.DrawDiceAmount);

			string actionDescription = "";

			// True puts the draw line above the effect line.
			if (applyEffectDrawDieAction.InvertDescriptions)
			{
				actionDescription = completeDrawString + "\n" + completeEffectString;
			}
			else
			{
				actionDescription = completeEffectString + "\n" + completeDrawString;
			}

			return actionDescription;
		}
	}
}
