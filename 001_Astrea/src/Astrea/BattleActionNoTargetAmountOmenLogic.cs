/*
 * Casts the battle action with an amount but no target. Only actionValue and source reach
 * CastAmount; the target, the modifier and playSFX are ignored.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionNoTargetAmountOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionNoTargetAmount Omen Logic")]
    public class BattleActionNoTargetAmountOmenLogic : OmenLogic
    {
        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            battleAction.CastAmount(actionValue, source);
        }
        #endregion
    }
}
