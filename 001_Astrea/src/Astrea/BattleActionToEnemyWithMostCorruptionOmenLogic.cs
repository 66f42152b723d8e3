using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToEnemyWithMostCorruptionOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToEnemyWithMostCorruptionOmenLogic Omen Logic")]
    public class BattleActionToEnemyWithMostCorruptionOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        #endregion

        #region Other
        [SerializeField] private bool directPurify = false;
        #endregion

        #region Main Methods
        /// <summary>
        /// Mirror of the lowest-corruption logic, but it targets the enemy with the most
        /// corruption. Either null case returns without acting.
        /// </summary>
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                return;
            }

            GameObject target2 = null;

            target2 = currentCorruptedAnimals.GetEnemyWithMostCorruption();

            if (target2 == null)
            {
                return;
            }

            if (directPurify == true)
            {
                target2.GetComponent<CorruptionStats>().Purify(actionValue, source, corruptionPurifyModifierEnum, playSFX);
            }
            else
            {
                battleAction.CastTargetAmount(target2, actionValue, source);
            }
        }
        #endregion
    }
}
