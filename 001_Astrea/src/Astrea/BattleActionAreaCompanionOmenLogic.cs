/*
 * Area-casts a battle action with the given amount on the active companions only, with no player
 * added. The target, modifier and playSFX parameters are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionAreaCompanionOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionAreaCompanion Omen Logic")]
    public class BattleActionAreaCompanionOmenLogic : OmenLogic
    {
        #region Enemies
        [Header("Enemies")]
        [SerializeField] private CurrentCompanions currentCompanions;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // ActiveCompanions is passed as it stands, not through Duplicate as in the allies
            // variant, so AreaCastTargetAmount receives that same list object.
            List<GameObject> allies = currentCompanions.ActiveCompanions;
            battleAction.AreaCastTargetAmount(allies, actionValue, source);
        }
        #endregion
    }
}
