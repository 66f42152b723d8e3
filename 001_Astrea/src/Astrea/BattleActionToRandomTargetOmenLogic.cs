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
        /// <summary>
        /// Any active unit on either side can be picked, player and companions included, with no
        /// filter for defeated units.
        /// </summary>
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject target2 = null;

            // Take random unit
            target2 = currentActiveUnits.GetCurrentActiveUnits().PickRandom();

            battleAction.CastTargetAmount(target2, actionValue, source);
        }
        #endregion
    }
}
