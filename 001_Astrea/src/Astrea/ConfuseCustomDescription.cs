/*
 * Describes a confuse action. Its localized text is formatted with a brilliance modifier, the
 * corruption chance and the amount, and the result is then nested inside a wrapper text chosen by
 * the target's corrupt/purify ID.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "ConfuseCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/ConfuseCustomDescription", order = 0)]
	public class ConfuseCustomDescription : CustomBattleActionDescription
	{
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference;

        public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			string descriptionStatus = "";

			// Without target data, the "AnyCP" key is used for the wrapper.
			if (battleAction.TargetData)
			{
				descriptionStatus = battleAction.TargetData.TargetCorruptPurifyID;
			}
			else
			{
				descriptionStatus = "AnyCP";
			}

			string completeDescription = GetRawLocalizedDescription(battleAction);

			BattleActions.ConfuseAction confuseAction = battleAction as BattleActions.ConfuseAction;

			// The chances are computed for a player owner only on the battle scene and only when
			// the owner reference holds an object; otherwise player stays false.
			bool player = false;
			if (isOnBattleScene)
			{
				if (actionDescriptionActionOwnerReference.value != null)
				{
					player = confuseAction.IsPlayerConfuse(actionDescriptionActionOwnerReference.value);
				}
			}

			int purifyChance = confuseAction.GetPurifyChanceAmount(player, true);

			// The two chances are percentages that sum to 100; for example, a purify chance of 30
			// gives a corrupt chance of 70.
			int corruptChance = 100 - purifyChance;

			// An amount of exactly "-2" is shown as the localized X text instead of the number.
			completeDescription = completeDescription.Smart(confuseAction.GetBrillianceModifierText(player), corruptChance, (amountModified == "-2" ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX() : amountModified));

			return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(descriptionStatus).Smart(completeDescription);
		}
	}
}
