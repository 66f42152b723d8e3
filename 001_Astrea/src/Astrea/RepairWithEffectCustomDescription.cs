/*
 * Describes a repair that applies an effect. It puts the single-sentinel repair line above the "if
 * you do" template, which is filled with the localized "ThatSentinelEffect" text.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "RepairWithEffectCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/RepairWithEffectCustomDescription")]
    public class RepairWithEffectCustomDescription : RepairCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var repairWithEffectAction = battleAction as RepairWithEffectAction;
            // amountModified is passed unchanged as {0}, with no equation stripping, and the
            // effect's name fills {1}. LowercaseFirst then runs on the formatted result.
            string effectDescription =
                Smart.Format(localizationManager.GetLocalizedString("ThatSentinelEffect"), amountModified, repairWithEffectAction.Effect.GetEffectName())
                .LowercaseFirst();

            return GetRepairASentinelLocalizedString() + "\n" +
                   Smart.Format(GetIfYouDoLocalizedString(), effectDescription);
        }
    }
}
