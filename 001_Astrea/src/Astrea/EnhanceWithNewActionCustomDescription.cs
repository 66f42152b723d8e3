/*
 * Describes enhancing a die with a new action. A raw template, chosen by AnyDice, is formatted
 * with the amount, the new action's name and its unmodified value. An invisible suffix is added
 * for Japanese when the action asks for it.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "EnhanceWithNewActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/EnhanceWithNewActionCustomDescription", order = 0)]
	public class EnhanceWithNewActionCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.EnhanceWithNewActionAction enewActionAction = battleAction as BattleActions.EnhanceWithNewActionAction;

			string battleActionName = enewActionAction.NewBattleAction.GetActionName();

			string descriptionNoBugfix = GetRawLocalizedDescription(battleAction).Smart(GetAmountWithoutEquation(amountModified), battleActionName, enewActionAction.NewActionValueWithoutModifiers);

			if (LanguagesIndexes.IsCurrentLanguageJapanese() && enewActionAction.AddJapaneseVisualBugFix)
			{
				// The TextMeshPro alpha tag with #00 makes the following text fully transparent,
				// so the suffix is laid out but cannot be seen.
				descriptionNoBugfix += "<alpha=#00>JPVisualBugFix";
			}

			return descriptionNoBugfix;
		}

		/// <summary>
		/// AnyDice selects a fixed key; otherwise the base asset's CustomActionDescritionID is
		/// used.
		/// </summary>
		protected override string GetRawLocalizedDescription(BattleActions.BattleAction battleAction)
        {
			if ((battleAction as BattleActions.EnhanceWithNewActionAction).AnyDice)
            {
				return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("EnhanceWithNewActionAnyDice");
			}
            else
            {
				return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CustomActionDescritionID);
			}
        }
	}
}
