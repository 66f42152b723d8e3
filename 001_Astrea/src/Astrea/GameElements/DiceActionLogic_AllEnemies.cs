/*
 * After the state switch, hands the active corrupted animals list to the action state's actions as
 * targets.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/All Enemies Dice", fileName = "DiceActionLogic_AllEnemies")]
    public class DiceActionLogic_AllEnemies : DiceActionLogic
    {
        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;

        public override void ActionGrabbed()
        {
            base.ActionGrabbed();

            // The list reference is passed as is, and no copy is made here.
            actionGameState.SetTargetOnActions(currentCorruptedAnimals.activeCorruptedAnimals);
        }
    }
}
