/*
 * Spawns the minions listed on the current corruption source's data. Cast expands each minion
 * entry into as many copies as its MinionAmount. With VFX enabled it raises the VFX event with the
 * action's prefab. It then raises the spawn event with the whole list, and listeners create the
 * animals.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CreateAnomalyAction", menuName = "Data/Battle/Battle Actions/Enemy/CreateAnomaly Action")]
    public class CreateAnomalyAction : BattleAction
    {
        [Header("Create Anomaly")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private ListCorruptedAnimalDataEvent OnSpawnMinions;
        [SerializeField] private GameObjectEvent OnSpawnMinionVFX;

        public override void Cast(GameObject source)
        {
            List<CorruptedAnimalData> minionCorruptedAnimalsToSpawn = new();
            CorruptedAnimalData sourceCorruptedAnimalData = currentCorruptedAnimals.GetCorruptionSource().GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalData;

            // Two entries with MinionAmount 2 and 1 produce three items, two of them the same
            // data; an amount of zero or less adds nothing.
            for (int i = 0; i < sourceCorruptedAnimalData.Minions.Count; i++)
            {
                for (int j = 0; j < sourceCorruptedAnimalData.Minions[i].MinionAmount; j++)
                {
                    minionCorruptedAnimalsToSpawn.Add(sourceCorruptedAnimalData.Minions[i].MinionData);
                }
            }

            if (IsVFXEnabled())
            {
                // The VFX event is raised before the spawn event.
                OnSpawnMinionVFX.Raise(BaseBattleActionData.VfxPrefab);
            }

            OnSpawnMinions.Raise(minionCorruptedAnimalsToSpawn);
        }
    }
}
