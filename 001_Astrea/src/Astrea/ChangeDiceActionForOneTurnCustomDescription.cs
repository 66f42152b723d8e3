/*
 * Describes changing an enemy die face for one turn: the ChangeEnemyDieFace text formatted with
 * the target action's name and the amount, followed by optional lines for ignoring doom and for an
 * extra action.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "ChangeDiceActionForOneTurnCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/ChangeDiceActionForOneTurnCustomDescription", order = 0)]
	public class ChangeDiceActionForOneTurnCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
        {
			BattleActions.ChangeDiceActionForOneTurnAction changeDiceActionForOneTurnAction = battleAction as BattleActions.ChangeDiceActionForOneTurnAction;

			string changingActionName = changeDiceActionForOneTurnAction.ActionToChange.GetActionName();

			string extraActionString = "";
			// The extra action is described with its own ExtraActionValue, not amountModified, and
			// lowercased at the start so it reads inside the "if you do" phrase.
			if (changeDiceActionForOneTurnAction.EnableExtraBattleAction)
			{
				extraActionString = "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedIfYouDo().Smart(changeDiceActionForOneTurnAction.ExtraBattleAction.GetActionDescription(changeDiceActionForOneTurnAction.ExtraActionValue).LowercaseFirst());
            }

			string ignoreDoomString = "";

            if (changeDiceActionForOneTurnAction.NotAffectedByDoom) { ignoreDoomString = "\n" + localizationManager.GetLocalizedString("IgnoreDoom"); }

			// When both are enabled, the doom line always comes before the extra-action line.
			return localizationManager.GetLocalizedString("ChangeEnemyDieFace").Smart(changingActionName, GetAmountWithUnlockablesModification(amountModified)) + ignoreDoomString + extraActionString;
		}
	}
}
