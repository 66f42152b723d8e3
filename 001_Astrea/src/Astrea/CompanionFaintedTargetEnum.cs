/*
 * Lets the player target companions that have decayed. PopulateTargetInstanceLists appends each
 * decayed companion's fainted target instance to the input manager's horizontal list, ordered by
 * PositioningIndex. AfterPopulateTargetInstanceLists runs afterwards. When exactly one of two
 * companions is decayed, it moves that entry to its positioning slot and selects it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionFaintedTargetEnum", menuName = "Data/Battle/Enums/Target/CompanionFainted Target Enum")]
    public class CompanionFaintedTargetEnum : TargetEnum
    {
        [SerializeField]
        private CurrentCompanions currentCompanions;

        public override void PopulateTargetInstanceLists()
        {
            List<GameObject> decayedCompanions = currentCompanions.DecayedCompanions;
            List<CompanionInitializer> faintedCompanionInitializers = new List<CompanionInitializer>();
            for (int i = 0; i < decayedCompanions.Count; i++)
            {
                // Each decayed companion must have a CompanionInitializer in its children, because
                // its positioning index and target instance are read from it.
                CompanionInitializer companionInitializer = decayedCompanions[i].GetComponentInChildren<CompanionInitializer>();
                faintedCompanionInitializers.Add(companionInitializer);
            }

            // Sorting means the horizontal order follows each companion's PositioningIndex rather
            // than the order of the DecayedCompanions list.
            faintedCompanionInitializers = faintedCompanionInitializers.OrderBy(a => a.PositioningIndex).ToList();

            for (int i = 0; i < faintedCompanionInitializers.Count; i++)
            {
                inputManager.horizontalTargetInstanceList.Add(faintedCompanionInitializers[i].CompanionFaintedTargetInstance);
            }
        }

        public override void AfterPopulateTargetInstanceLists()
        {
            // The reordering and selection apply only when one companion is decayed and two are in
            // RuntimeCompanions.
            if (currentCompanions.DecayedCompanions.Count == 1 && currentCompanions.RuntimeCompanions.Count == 2)
            {
                // This holds the same list object as the input manager, so the move below changes
                // the input manager's list directly.
                List<TargetInstance> cachedHorizontalTargetInstances = inputManager.horizontalTargetInstanceList;

                CompanionInitializer companionInitializer = currentCompanions.DecayedCompanions.First().GetComponentInChildren<CompanionInitializer>();

                int companionIndex = companionInitializer.PositioningIndex;
                int currentTargetIndex = cachedHorizontalTargetInstances.IndexOf(companionInitializer.CompanionFaintedTargetInstance);
                // If the companion's PositioningIndex is 1 but its entry sits at index 0, it is
                // moved to index 1 so its place matches its position.
                if (companionIndex != currentTargetIndex)
                {
                    cachedHorizontalTargetInstances.MoveElementFromIndexToIndex(currentTargetIndex, companionIndex);
                }
                TargetInstance targetInstance = currentCompanions.DecayedCompanions.First().GetComponentInChildren<CompanionInitializer>().CompanionFaintedTargetInstance;
                // The horizontal index is set only if the entry is actually in the list.
                if (cachedHorizontalTargetInstances.Contains(targetInstance))
                {
                    inputManager.SetHorizontalIndex(cachedHorizontalTargetInstances.IndexOf(targetInstance));
                }
            }
        }
    }
}
