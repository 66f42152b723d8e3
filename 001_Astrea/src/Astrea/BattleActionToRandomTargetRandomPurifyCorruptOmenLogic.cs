/*
 * Chooses two targets for an action. The first receives CastTargetAmount directly; the second is
 * stored on BattleHandler as RandomPurifySecondTarget. When the source belongs to the player or
 * the companions and a unit with an electrostatic field exists, that unit becomes both targets.
 * Otherwise each target is drawn at random separately.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomTargetRandomPurifyCorruptOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomTargetRandomPurifyCorrupt Omen Logic")]
    public class BattleActionToRandomTargetRandomPurifyCorruptOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject firstTarget = null;
            List<GameObject> activeUnit = currentActiveUnits.GetCurrentActiveUnits();

            // Only player or companion sources are steered to an electrostatic field unit; any
            // other source always picks at random.
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                GameObject unitWithElectrostaticField = currentActiveUnits.IsUnitWithElectrostaticField();

                // Unity's bool conversion on a GameObject treats null and destroyed objects as
                // false, so this branch runs only when a live unit was returned.
                if (unitWithElectrostaticField)
                {
                    // The second target is stored before CastTargetAmount runs, so it is already
                    // set on BattleHandler during the cast.
                    ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = unitWithElectrostaticField;
                    firstTarget = unitWithElectrostaticField;
                }
                else
                {
                    // These are two independent PickRandom calls, so both targets can be the same
                    // unit. For example, with one active unit, both draws return it.
                    ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = activeUnit.PickRandom();
                    firstTarget = activeUnit.PickRandom();
                }
            }
            else
            {
                // Take random unit
                ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = activeUnit.PickRandom();
                firstTarget = activeUnit.PickRandom();
            }

            battleAction.CastTargetAmount(firstTarget, actionValue, source);
        }
        #endregion
    }
}
