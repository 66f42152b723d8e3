/*
 * Omen logic that works in one of three modes, chosen by directPurifyCorruptEnum. It either
 * purifies the target directly, corrupts it directly, or casts the given battle action on the
 * target. The description follows the same split. The base localized template receives either a
 * formatted receive-amount phrase, or the amount and the action name.
 */
using Astrea.BattleActions;
using Astrea.Scriptable_Objects.Scripts.Features.BattleActions.Tags;
using Febucci.UI;
using JetBrains.Annotations;
using NaughtyAttributes;
using UnityEngine;
using Astrea;
using Events;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using DG.Tweening;
using UnityEngine.Animations;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToThatTargetOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToThatTarget Omen Logic")]
    public class BattleActionToThatTargetOmenLogic : OmenLogic{

        [SerializeField] private DirectPurifyCorruptEnum directPurifyCorruptEnum;

        #region Get Description
        public override string GetLocalizedOmenLogicDescription(BattleAction battleAction, int actionValue)
        {
            string completedDescription = "";
            // In both direct modes the amount is first formatted into the localized receive
            // phrase, and that phrase fills argument 0 of the base template. battleAction is not
            // read in these branches.
            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                string purifyAmountText = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPurifyReceive(), actionValue);
                completedDescription = Smart.Format(base.GetLocalizedOmenLogicDescription(battleAction,actionValue), purifyAmountText);
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                string corruptAmountText = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCorruptReceive(), actionValue);
                completedDescription = Smart.Format(base.GetLocalizedOmenLogicDescription(battleAction, actionValue), corruptAmountText);
            }
            else
            {
                string battleActionName = battleAction.GetActionNameForDescription();
                // Only this branch reads battleAction. The template gets actionValue as argument 0
                // and the action's name as argument 1, and the whole result has its first letter
                // lowercased.
                completedDescription = Smart.Format(base.GetLocalizedOmenLogicDescription(battleAction, actionValue), actionValue, battleActionName).LowercaseFirst();
            }
            return completedDescription;
        }

        public override void ActivateOmen(BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                // In both direct modes the target must carry a CorruptionStats component.
                // actionValue is passed through unchanged, along with source.
                target.GetComponent<CorruptionStats>().Purify(actionValue, source);
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                target.GetComponent<CorruptionStats>().Corrupt(actionValue, source);
            }
            else
            {
                // In any mode other than the two direct ones, the battle action applies
                // actionValue to the target itself.
                battleAction.CastTargetAmount(target,actionValue,source);
            }
        }

        #endregion
    }
}
