/*
 * Extends the choosable dice preview so a chosen die is also sent to the SearchDiceOnPoolAction
 * held by the serialized battle-action reference.
 */
using Astrea.BattleActions;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
 public class DicePreviewSearchDice : DicePreviewChoosable
    {
        [Header("Battle Action Reference")]
        [SerializeField] private BattleActionReference searchDiceOnPoolActionReference;

        public override void DiceChosen()
        {
            // Base handling runs first. The action then gets the inherited dice field. If the
            // reference holds a different action type, the as-cast gives null and the call throws.
            base.DiceChosen();
            (searchDiceOnPoolActionReference.Value as SearchDiceOnPoolAction).DiceChosen(dice);
        }
    }
}
