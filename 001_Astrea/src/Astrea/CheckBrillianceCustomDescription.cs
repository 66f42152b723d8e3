/*
 * Builds a conditional description from two sub-actions and hands both to the localization
 * manager, together with the configured brilliance effect.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "CheckBrillianceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Austra/CheckBrillianceCustomDescription", order = 0)]
	public class CheckBrillianceCustomDescription : CustomBattleActionDescription
	{
		/// <summary>
		/// Effect asset set in the inspector and passed to the localized "if have less than" text.
		/// </summary>
		[SerializeField] private Effect brillianceEffect;

		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.CheckBrillianceAction cba = battleAction as BattleActions.CheckBrillianceAction;

			string normalDescription = cba.ApplyEffectAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified)).LowercaseFirst();

			// The critical confuse multiplier line is always described with a value of 1,
			// independent of amountModified.
			string othersAction = cba.CriticalConfuseMultiplierEffectAction.GetActionDescription(1).LowercaseFirst();

			return localizationManager.GetLocalizedIfHaveLessThanOtherwiseFormatted(brillianceEffect, normalDescription, othersAction);
		}
	}
}
