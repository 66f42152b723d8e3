/*
 * After the state switch, targets one random unit from the active-units asset and highlights every
 * active unit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Random Target Dice", fileName = "DiceActionLogic_RandomTarget")]
    public class DiceActionLogic_RandomTarget : DiceActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits = default;

        public override void ActionGrabbed()
        {
            base.ActionGrabbed();

            List<GameObject> elems = new List<GameObject>();
            // The list is fetched once, so the pick and the highlights come from the same result.
            List<GameObject> activeUnits = currentActiveUnits.GetCurrentActiveUnits();
            elems.Add(activeUnits.PickRandom());

            actionGameState.SetTargetOnActions(elems);
            actionGameState.SetHighlightTargetOnActions(activeUnits);
        }
    }
}
