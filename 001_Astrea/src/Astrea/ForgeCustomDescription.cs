/*
 * Describes transmuting a die action: the raw template is formatted with the name of
 * ActionToTransmute and the amount, and an optional extra-action line is appended.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "ForgeCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/ForgeCustomDescription", order = 0)]
	public class ForgeCustomDescription : CustomBattleActionDescription
	{
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			BattleActions.ForgeAction forgeAction = battleAction as BattleActions.ForgeAction;

			string extraActionDescription = "";
			if (forgeAction.EnableExtraBattleAction)
			{
				extraActionDescription = "\n" + forgeAction.ExtraBattleAction.GetActionDescription(forgeAction.ExtraActionValue);
			}

            // With no value, both the {1} placeholder and the space before it are removed so no
            // amount appears; for example, "Forge {0} {1}" becomes "Forge {0}".
            if (amountModified == EffectsValues.NO_VALUE_STRING)
            {
				return GetRawLocalizedDescription(battleAction).Replace(" {1}", "").Replace("{1}", "").Smart(forgeAction.ActionToTransmute.GetActionName()) + extraActionDescription;
			}

			return GetRawLocalizedDescription(battleAction).Smart(forgeAction.ActionToTransmute.GetActionName(), GetAmountWithUnlockablesModification(amountModified)) + extraActionDescription;
		}

        /// <summary>
        /// Always reads CustomActionDescritionID, whatever the action.
        /// </summary>
        protected override string GetRawLocalizedDescription(BattleActions.BattleAction battleAction)
        {
			return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CustomActionDescritionID);
		}
	}
}
