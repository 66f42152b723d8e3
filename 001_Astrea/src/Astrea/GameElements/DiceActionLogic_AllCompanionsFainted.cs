/*
 * After the state switch, builds one target per decayed companion and passes that list to the
 * action state's actions. With no decayed companions the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/All Companions Fainted", fileName = "DiceActionLogic_AllCompanionsFainted")]
    public class DiceActionLogic_AllCompanionsFainted : DiceActionLogic
    {
        [Header("Enemies")]
        [SerializeField] private CurrentCompanions currentCompanions = default;

        public override void ActionGrabbed()
        {
            base.ActionGrabbed();

            List<GameObject> faintedCompanions = new List<GameObject>();
            for (int i = 0; i < currentCompanions.DecayedCompanions.Count; i++)
            {
                // The target is each companion's fainted-target instance, not the companion
                // object, so every decayed companion needs a CompanionInitializer.
                faintedCompanions.Add(currentCompanions.DecayedCompanions[i].GetComponent<CompanionInitializer>().CompanionFaintedTargetInstance.gameObject);
            }

            actionGameState.SetTargetOnActions(faintedCompanions);
        }
    }
}
