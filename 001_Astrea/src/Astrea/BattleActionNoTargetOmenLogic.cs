/*
 * Casts the battle action without a target or an amount. Only source reaches Cast, so actionValue,
 * target, the modifier and playSFX have no effect for omens using this logic.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionNoTargetOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionNoTarget Omen Logic")]
    public class BattleActionNoTargetOmenLogic : OmenLogic
    {
        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            battleAction.Cast(source);
        }
        #endregion
    }
}
