/*
 * After the state switch, targets one random active corrupted animal and highlights the whole
 * active list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Random Enemy Dice", fileName = "DiceActionLogic_RandomEnemy")]
    public class DiceActionLogic_RandomEnemy : DiceActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;

        public override void ActionGrabbed()
        {
            base.ActionGrabbed();

            List<GameObject> elems = new List<GameObject>();
            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
            // One pick is added per grab, and the highlight list below is the same list the pick
            // came from.
            elems.Add(activeCorruptedAnimals.PickRandom());

            actionGameState.SetTargetOnActions(elems);
            // Highlights reuse the source list reference.
            actionGameState.SetHighlightTargetOnActions(activeCorruptedAnimals);
        }
    }
}
