/*
 * Builds a draw action's name by formatting its localized name key with the localized specific
 * dice tier. Plain draw actions use their own data, while actions that apply an effect and draw a
 * die use their nested draw action instead.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "DrawSpecificTierCustomName", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/" + nameof(DrawSpecificTierCustomName))]
    public class DrawSpecificTierCustomName : CustomBattleActionName
    {
        public override string GetActionName(BattleAction battleAction)
        {
            if (battleAction is DrawAction)
            {
                var drawAction = battleAction as DrawAction;
                return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDName), drawAction.DiceSpecificTier.GetLocalizedDiceTier());
            }
            else if (battleAction is ApplyEffectDrawDieAction)
            {
                var applyEffectDraw = battleAction as ApplyEffectDrawDieAction;
                Debug.Log(applyEffectDraw.DrawAction.BaseBattleActionData.ActionIDName);
                Debug.Log(applyEffectDraw.DrawAction.DiceSpecificTier.GetLocalizedDiceTier());
                return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(applyEffectDraw.DrawAction.BaseBattleActionData.ActionIDName), applyEffectDraw.DrawAction.DiceSpecificTier.GetLocalizedDiceTier());
            }

            // Any other action type gets an empty name.
            return "";
        }
    }
}
