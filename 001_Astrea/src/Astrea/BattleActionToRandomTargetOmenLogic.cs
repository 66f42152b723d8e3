/*
 * Casts the battle action's amount at one unit picked at random from the units CurrentActiveUnits
 * returns. Unlike the enemy and companion variants, no defeated units are removed first.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomTargetOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomTarget Omen Logic")]
    public class BattleActionToRandomTargetOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject randomUnit = null;

            // Take random unit
            randomUnit = currentActiveUnits.GetCurrentActiveUnits().PickRandom();

            // The target, modifier and playSFX parameters are not used.
            battleAction.CastTargetAmount(randomUnit, actionValue, source);
        }
        #endregion
    }
}
