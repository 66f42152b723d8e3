/*
 * Adds enemies as targets and then preselects the first active corrupted animal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnemyTargetEnum", menuName = "Data/Battle/Enums/Target/Enemy Target Enum")]
    public class EnemyTargetEnum : TargetEnum
    {
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void PopulateTargetInstanceLists()
        {
            inputManager.AddEnemiesToTargetInstanceList();
        }

        public override void AfterPopulateTargetInstanceLists()
        {
            // This needs at least one entry in activeCorruptedAnimals, with a TargetInstance in
            // the children of the first one.
            TargetInstance targetInstance = currentCorruptedAnimals.activeCorruptedAnimals[0].GetComponentInChildren<TargetInstance>();
            List<TargetInstance> cachedHorizontalTargetInstances = inputManager.horizontalTargetInstanceList;
            // The selection changes only if that target was actually added to the horizontal list.
            if (cachedHorizontalTargetInstances.Contains(targetInstance))
            {
                inputManager.SetHorizontalIndex(cachedHorizontalTargetInstances.IndexOf(targetInstance));
            }
        }
    }
}
