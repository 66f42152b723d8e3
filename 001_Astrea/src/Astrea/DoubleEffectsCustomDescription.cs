/*
 * Describes doubling effects. It picks a pair of localization keys by target, then formats a main
 * line with the fallback effect's name and a lowercased fallback clause. When Fortify is set, the
 * action's raw description with the amount is added as a second line.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "DoubleEffectsCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/DoubleEffectsCustomDescription", order = 0)]
	public class DoubleEffectsCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.DoubleEffectsAction doubleEffectsAction = battleAction as BattleActions.DoubleEffectsAction;

			string targetDescriptionID = "";
			string nothingToDoubleDescriptionBaseID = "";

			// The checks run in order, so PlayerTarget wins when both flags are set; with neither
			// flag set, the generic target keys are used.
			if (doubleEffectsAction.PlayerTarget)
			{
				targetDescriptionID = "DoubleEffectOnPlayer";
				nothingToDoubleDescriptionBaseID = "PlayerSelfEffect";
			}
			else if (doubleEffectsAction.EnemyTarget)
			{
				targetDescriptionID = "DoubleEffectOnEnemy";
				nothingToDoubleDescriptionBaseID = "ThatEnemyEffect";
			}
			else
			{
				targetDescriptionID = "DoubleEffectOnTarget";
				nothingToDoubleDescriptionBaseID = "ThatTargetEffect";
			}

			string mainDescription = localizationManager.GetLocalizedString(targetDescriptionID);

			string nothingToDoubleDescription = localizationManager.GetLocalizedString(nothingToDoubleDescriptionBaseID).LowercaseFirst();

			string effectName = doubleEffectsAction.NothingToDoubleEffectAction.Effect.GetEffectName();

			// The fallback clause gets the fallback amount and the effect name; the same effect
			// name is also passed to the main line.
			nothingToDoubleDescription = nothingToDoubleDescription.Smart(doubleEffectsAction.NothingToDoubleEffectActionAmount, effectName);

			// Without Fortify, the result is the single main line with no trailing newline.
			return mainDescription.Smart(effectName, nothingToDoubleDescription) + (doubleEffectsAction.Fortify ? "\n" + GetRawLocalizedDescription(doubleEffectsAction).Smart(GetAmountWithoutEquation(amountModified)) : "");
		}
	}
}
