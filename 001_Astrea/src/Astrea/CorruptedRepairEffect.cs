/*
 * Enemy effect that respawns the corruption source's missing minions and gives the repaired sides
 * a growing welding stack. ActivateEffect does nothing when three corrupted animals are active;
 * otherwise it queues CorruptedRepairCoroutine. That coroutine picks which sides count as
 * repaired, builds the spawn list from the source's minion data, raises the delay overrides and
 * spawn events, and waits for the spawn. It then queues AddAugmentedWeldingCoroutine to put
 * welding on the new minions. The per-side counters persist on the asset between activations and
 * are reset only by Initialize.
 */
using GalreNia.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedRepairEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedRepair Effect")]
    public class CorruptedRepairEffect : Effect
    {
        [Header("Spawn Minion Action")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CorruptedWeldingEffect corruptedWeldingEffect;

        [SerializeField] private int corruptedWeldingEffectToAddAmount;

        [SerializeField] private ListCorruptedAnimalDataEvent OnSpawnMinionsUsingMinionsListWithoutModifications;

        [SerializeField] private FloatEvent OnOverrideSpawnMinionsFinalDelay;
        [SerializeField] private float overrideSpawnMinionsFinalDelay;
        [SerializeField] private FloatEvent OnOverrideSpawnMinionDelayWithVFX;
        [SerializeField] private float overrideSpawnMinionDelayWithVFX;
        [SerializeField] private GameObjectEvent OnSpawnMinionVFX; 

        /// <summary>
        /// Runtime counters kept out of the asset. Each repair of a side adds
        /// corruptedWeldingEffectToAddAmount, so with an amount of 2 the second left repair applies
        /// a welding stack of 4.
        /// </summary>
        [System.NonSerialized] private int timesRepairedMinionLeft;
        [System.NonSerialized] private int timesRepairedMinionRight;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheStartOfEnemiesTurn(false), corruptedWeldingEffectToAddAmount);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesRepairedMinionLeft = 0;
            timesRepairedMinionRight = 0;
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // Three active animals means none are missing, so nothing is queued. The stack is
            // returned unchanged on both paths.
            bool maxEnemiesAlive = currentCorruptedAnimals.activeCorruptedAnimals.Count == 3;
            if (maxEnemiesAlive)
            {
                return amount;
            }

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueAfterAction(CorruptedRepairCoroutine(effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);

            return amount;
        }

        private IEnumerator CorruptedRepairCoroutine(GameObject effectOwner)
        {
            bool addCorruptedWeldingToMinionLeft = false;
            bool addCorruptedWeldingToMinionRight = false;


            // The count is read when the queued coroutine runs, not when ActivateEffect was
            // called.
            bool oneActiveCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals.Count == 1;
            bool twoActiveCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals.Count == 2;

            // With one animal left, both sides count as repaired. With two, the first list entry
            // decides: if it is not the corruption source, the right counter grows; otherwise the
            // left one does.
            if (oneActiveCorruptedAnimals)
            {
                timesRepairedMinionLeft += corruptedWeldingEffectToAddAmount;
                addCorruptedWeldingToMinionLeft = true;

                timesRepairedMinionRight += corruptedWeldingEffectToAddAmount;
                addCorruptedWeldingToMinionRight = true;
            }
            else if (twoActiveCorruptedAnimals)
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals[0] != currentCorruptedAnimals.GetCorruptionSource())
                {
                    timesRepairedMinionRight += corruptedWeldingEffectToAddAmount;
                    addCorruptedWeldingToMinionRight = true;
                }
                else
                {
                    timesRepairedMinionLeft += corruptedWeldingEffectToAddAmount;
                    addCorruptedWeldingToMinionLeft = true;
                }
            }

            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);

            yield return new WaitForSeconds(1);

            // Raised ahead of the spawn event, so the override values are already sent when the
            // spawn request goes out.
            OnOverrideSpawnMinionDelayWithVFX.Raise(overrideSpawnMinionDelayWithVFX);
            OnOverrideSpawnMinionsFinalDelay.Raise(overrideSpawnMinionsFinalDelay);

            List<CorruptedAnimalData> corruptedAnimalData = new List<CorruptedAnimalData>();
            CorruptedAnimalData bossData = currentCorruptedAnimals.GetCorruptionSource().GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalData;

            // With one animal left, every minion entry of the boss is added MinionAmount times.
            // For example, entries with amounts 2 and 1 give three spawns.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 1)
            {
                for (int i = 0; i < bossData.Minions.Count; i++)
                {
                    for (int j = 0; j < bossData.Minions[i].MinionAmount; j++)
                    {
                        corruptedAnimalData.Add(bossData.Minions[i].MinionData);
                    }
                }
            }
            else
            {
                // With two animals left, each minion entry is added at most once. It is added as
                // soon as an active animal is found that is not a corruption source and has
                // different data; the break prevents a second add.
                for (int i = 0; i < bossData.Minions.Count; i++)
                {
                    for (int j = 0; j < currentCorruptedAnimals.activeCorruptedAnimals.Count; j++)
                    {
                        CorruptedAnimalData minionData = currentCorruptedAnimals.activeCorruptedAnimals[j].GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData;

                        if (bossData.Minions[i].MinionData != minionData && !minionData.CorruptionSource)
                        {
                            corruptedAnimalData.Add(bossData.Minions[i].MinionData);
                            break;
                        }
                    }
                }
            }

            if (IsVFXEnabled())
            {
                OnSpawnMinionVFX.Raise(VfxPrefab);
            }

            OnSpawnMinionsUsingMinionsListWithoutModifications.Raise(corruptedAnimalData);

            // Wait until corrupted minion spawn request has been answered
            yield return InvokeAlternatives.WaitForFrames(3, false);

            // Queued only after the three-frame wait, so the welding step follows the answered
            // spawn request.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(AddAugmentedWeldingCoroutine(addCorruptedWeldingToMinionLeft, addCorruptedWeldingToMinionRight));
        }

        private IEnumerator AddAugmentedWeldingCoroutine(bool addCorruptedWeldingToMinionLeft, bool addCorruptedWeldingToMinionRight)
        {
            yield return InvokeAlternatives.WaitOneFrame(false);

            if (addCorruptedWeldingToMinionLeft)
            {
                // Indexes 0 and 2 are taken as the left and right minions, so the list must hold
                // three entries by now. The accumulated counter is what gets added, not the
                // per-repair amount.
                currentCorruptedAnimals.activeCorruptedAnimals[0].GetComponent<UnitEffects>().AddEffect(corruptedWeldingEffect, timesRepairedMinionLeft, true, true);
            }

            if (addCorruptedWeldingToMinionRight)
            {
                currentCorruptedAnimals.activeCorruptedAnimals[2].GetComponent<UnitEffects>().AddEffect(corruptedWeldingEffect, timesRepairedMinionRight, true, true);
            }

            if (addCorruptedWeldingToMinionLeft || addCorruptedWeldingToMinionRight)
            {
                // The one-second pause is spent only when some welding was applied.
                yield return new WaitForSeconds(1);
            }
        }
    }
}
