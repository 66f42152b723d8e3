/*
 * Resolves a die's second action on drop against an active unit, and before the cast it also
 * chooses a second unit and stores it in BattleHandler.RandomPurifySecondTarget. When the source
 * is the player or a companion and some active unit has an electrostatic field, that unit is used
 * as both the cast target and the stored target. In every other case both are drawn at random from
 * the active units.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "DiceSecondActionLogic_RandomTarget_RandomPurifyCorruptAction", menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_RandomTarget_RandomPurifyCorruptAction")]
    public class DiceSecondActionLogic_RandomTarget_RandomPurifyCorruptAction : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            GameObject firstTarget = null;

            List<GameObject> currentActiveUnits = this.currentActiveUnits.GetCurrentActiveUnits();

            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                GameObject unitWithElectrostaticField = this.currentActiveUnits.IsUnitWithElectrostaticField(null);

                if (unitWithElectrostaticField)
                {
                    // The stored target is set before CastTargetAmount is called, so it already
                    // holds this drop's choice while the cast runs.
                    ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = unitWithElectrostaticField;
                    firstTarget = unitWithElectrostaticField;
                }
                else
                {
                    // The stored target and the cast target come from two separate PickRandom
                    // calls, so they can be different units.
                    ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = currentActiveUnits.PickRandom(true);
                    firstTarget = currentActiveUnits.PickRandom(true);
                }
            }
            else
            {
                ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = currentActiveUnits.PickRandom(true);
                firstTarget = currentActiveUnits.PickRandom(true);
            }

            actionFace.SecondBattleAction.CastTargetAmount(firstTarget, actionFace.SecondModifiedActionValue, source);
        }
    }
}
