/*
 * Five-line description: the star requirement, discard all dice from hand, the GainAstriumAction
 * line from the shared gain-effect description, draw the same amount, and move orbs. Two
 * inspector-assigned description assets supply the first and third lines.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "PredictionConvergenceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/PredictionConvergenceCustomDescription", order = 0)]
	public class PredictionConvergenceCustomDescription : CustomBattleActionDescription
	{
		[SerializeField] private GainEffectWithMultiplierCustomDescription gainEffectWithMultiplierCustomDescription;
		[SerializeField] private StarRequirementCustomDescription starRequirementCustomDescription;

		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.PredictionConvergenceAction pca = battleAction as BattleActions.PredictionConvergenceAction;

			string discardString = localizationManager.GetLocalizedString("DiscardAllDiceFromHand");

			// The gain line is passed through AddDotIfJapaneseOrKoreanOrTraditionalChinese before
			// it is joined.
			string stariumAction = LanguagesIndexes.AddDotIfJapaneseOrKoreanOrTraditionalChinese(gainEffectWithMultiplierCustomDescription.GetActionDescription(amountModified, battleAction, pca.GainAstriumAction));

			string drawTheSameAmount = localizationManager.GetLocalizedDrawTheSameAmount();

			// MoveOrbAmount is passed as its absolute value, so -2 and 2 produce the same text;
			// the sign never reaches the description.
			return starRequirementCustomDescription.GetRequirementLocalizedDescription() + "\n" + discardString + "\n" + stariumAction + "\n" + drawTheSameAmount + "\n" + pca.MoveOrbsAction.GetActionDescription(Mathf.Abs(pca.MoveOrbAmount));
		}
	}
}
