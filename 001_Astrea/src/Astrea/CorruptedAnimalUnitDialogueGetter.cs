/*
 * Finds the unit dialogue of a corrupted animal by index in the active corrupted animals list,
 * after a deferred call; until that call runs, UnitDialogue stays null.
 */
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalUnitDialogueGetter : UnitDialogueGetter
    {
        [Header("Current Corrupted Animals")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField] private int corruptedAnimalsIndex;

        private void Start()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 6, () =>
            {
                unitDialogue = currentCorruptedAnimals.activeCorruptedAnimals[corruptedAnimalsIndex].GetComponent<UnitDialogue>();
            });
        }
    }
}
