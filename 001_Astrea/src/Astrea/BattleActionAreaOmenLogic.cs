/*
 * Applies an action to every unit returned by CurrentActiveUnits.GetCurrentActiveUnits.
 * DirectPurifyCorruptEnum selects a direct Purify or Corrupt on each unit's CorruptionStats; any
 * other value sends the list to AreaCastTargetAmount. The direct paths here do not forward
 * playSFX, and Purify is not given the modifier.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionAreaOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionArea Omen Logic")]
    public class BattleActionAreaOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        #endregion

        #region Other
        [SerializeField] private DirectPurifyCorruptEnum directPurifyCorruptEnum;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // Targets come through GetTargets, so an override of GetTargets changes the affected
            // units for all three paths.
            List<GameObject> allUnits = GetTargets();

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                for (int a = 0; a < allUnits.Count; a++)
                {
                    // Called with the value and source only, unlike the corrupt branch below,
                    // which also forwards the modifier.
                    allUnits[a].GetComponent<CorruptionStats>().Purify(actionValue, source);
                }
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                for (int a = 0; a < allUnits.Count; a++)
                {
                    allUnits[a].GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum);
                }
            }
            else
            {
                battleAction.AreaCastTargetAmount(allUnits, actionValue, source);
            }
        }

        public override List<GameObject> GetTargets()
        {
            // Asks CurrentActiveUnits for the list on each call, so the targets are the units
            // active at the moment of activation.
            return currentActiveUnits.GetCurrentActiveUnits();
        }
        #endregion
    }
}
