/*
 * After the state switch, picks one random active companion as the only target while highlighting
 * all active companions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Random Companion Dice", fileName = "DiceActionLogic_RandomCompanion")]
    public class DiceActionLogic_RandomCompanion : DiceActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions = default;

        public override void ActionGrabbed()
        {
            base.ActionGrabbed();

            List<GameObject> selectableUnits = currentCompanions.ActiveCompanions;
            List<GameObject> companion = new List<GameObject>();
            // With no active companions the target list stays empty, so PickRandom is never called
            // on an empty list.
            if (selectableUnits.Count > 0)
            {
                companion.Add(selectableUnits.PickRandom());
            }

            actionGameState.SetTargetOnActions(companion);
            // Highlight and target lists differ: three active companions, for example, give one
            // target and three highlights.
            actionGameState.SetHighlightTargetOnActions(selectableUnits);
        }
    }
}
