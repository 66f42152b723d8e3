/*
 * Describes a FieryProjectionAction as an optional gain-effect line followed by its purify/corrupt
 * step, requested with amount -1, set in a where-X phrase explained by the action's raw localized
 * text.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FieryProjectionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/FieryProjectionCustomDescription", order = 0)]
    public class FieryProjectionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            FieryProjectionAction fieryProjectionAction = battleAction as FieryProjectionAction;
            string gainEffectActionDescription = "";
            // With GainEffect off the prefix stays empty, so the text starts directly with the
            // purify line.
            if (fieryProjectionAction.GainEffect)
            {
                gainEffectActionDescription = fieryProjectionAction.GainEffectAction.GetActionDescription(fieryProjectionAction.GainEffectAmount) + "\n";
            }

            // The raw description is passed unformatted, so amountModified does not appear
            // anywhere in this text.
            string withoutXRemove = StringExtensions.RemoveLast(fieryProjectionAction.PurifyCorruptAction.GetActionDescription(-1));
            return gainEffectActionDescription + localizationManager.GetLocalizedWhereX(withoutXRemove, false, GetRawLocalizedDescription(battleAction));
        }
    }
}
