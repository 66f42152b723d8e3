/*
 * Picks one random companion that is not defeated and applies the action amount to it. Active
 * companions are taken through Duplicate, defeated ones are removed by their
 * CorruptionStats.IsDefeated, and an empty remainder returns with no effect.
 * DirectPurifyCorruptEnum then chooses a direct Purify, a direct Corrupt with the modifier, or the
 * battle action's CastTargetAmount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomCompanionOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomCompanionOmen Logic")]
    public class BattleActionToRandomCompanionOmenLogic : OmenLogic
    {
        #region Enemies
        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions;
        #endregion

        #region Other
        [SerializeField] private DirectPurifyCorruptEnum directPurifyCorruptEnum;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject randomCompanion = null;

            // RemoveAll below is applied to the list returned by Duplicate, not to
            // ActiveCompanions directly.
            List<GameObject> aliveCompanionsList = currentCompanions.ActiveCompanions.Duplicate();
            aliveCompanionsList.RemoveAll(companion => companion.GetComponent<CorruptionStats>().IsDefeated());

            // Returning here keeps PickRandom from running on an empty list. For example, when all
            // three companions are defeated, RemoveAll leaves zero entries and nothing happens.
            if (aliveCompanionsList.Count == 0)
            {
                return;
            }

            // Take random life left enemy within the list
            randomCompanion = aliveCompanionsList.PickRandom();

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                // The purify call passes only the value and source; playSFX is never forwarded in
                // this class.
                randomCompanion.GetComponent<CorruptionStats>().Purify(actionValue, source);
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                randomCompanion.GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum);
            }
            else
            {
                battleAction.CastTargetAmount(randomCompanion, actionValue, source);
            }
        }
        #endregion
    }
}
