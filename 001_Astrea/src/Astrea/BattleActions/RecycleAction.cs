/*
 * Replaces a companion with a randomly drawn companion of the same level, whether the companion is
 * broken or alive. CastTarget finds the alive companion object from the clicked target and queues
 * RecycleCompanionCoroutine on the game state's action queue. The coroutine swaps the
 * RuntimeCompanion at the same index, merges omen starting effects, reinitializes the object
 * (through RepairAction for broken companions, by clearing effects for alive ones), grants Empower
 * from the run's recycle count and respawns the dice through RepairAction. The GetRuntimeCompanion
 * overloads build new companions, marking undiscovered compendium entries as discovered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RecycleAction", menuName = "Data/Battle/Battle Actions/Hevelius/Recycle Action")]
    public class RecycleAction : BattleAction
    {
        /// <summary>
        /// Seconds waited after the sound and VFX; skipped entirely when VFX are disabled.
        /// </summary>
        [SerializeField] private float delayToRecycle = 1.2f;

        [Header("Companions List")]
        [SerializeField] private CompanionsListsList companionsListsList;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CompanionRewardStartingEffect companionRewardStartingEffect;
        [SerializeField] private RepairAction repairAction;
        [SerializeField] private BattleAction empowerEffectAction;
        [SerializeField] private EmpowerEffect empowerEffect;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Any runtime companion qualifies, broken or alive.
            return currentCompanions.RuntimeCompanions.Count > 0;
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            // A broken companion is detected by its parent being named "CompanionBroken"; its
            // alive object is then the first child of that parent's parent.
            bool isCompanionBroken = target.transform.parent.name == "CompanionBroken";
            GameObject companionAliveGameObject = isCompanionBroken ? target.transform.parent.parent.GetFirstChild().gameObject : target;
            
            if(!isCompanionBroken)
            {
                // Runs immediately, before the queued coroutine and its VFX delay.
                companionAliveGameObject.GetComponent<CompanionEffects>().ActivateAreaPurifyCorruptOnBreakEffects(true);
            }
            
            // SetActionsQueueState switches the game into the queue state so the enqueued
            // coroutine actually runs.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(RecycleCompanionCoroutine(target, source, isCompanionBroken, companionAliveGameObject), false);
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }   

        private IEnumerator RecycleCompanionCoroutine(GameObject target, GameObject source, bool isCompanionBroken, GameObject companionAliveGameObject)
        {
            if (IsVFXEnabled())
            {
                PlaySFX();
                SpawnVFX(GetVFXOwnerPosition(target), 5f);
                yield return new WaitForSeconds(delayToRecycle);
            }

            CompanionInitializer companionInitializer = companionAliveGameObject.GetComponent<CompanionInitializer>();
            // The replacement keeps the old companion's level and is written back at the same
            // index, so list order is preserved.
            int entireCompanionIndex = currentCompanions.GetCompanionIndex(companionInitializer.RuntimeCompanion);
            int currentCompanionLevel = currentCompanions.RuntimeCompanions[entireCompanionIndex].CompanionLevel;
            RuntimeCompanion runtimeCompanion = GetRuntimeCompanion(currentCompanionLevel, RandomCompanionEnum.RECYCLE);

            currentCompanions.RuntimeCompanions[entireCompanionIndex] = runtimeCompanion;

            CompanionEffects companionEffects = companionAliveGameObject.GetComponent<CompanionEffects>();
            // Incremented before the Empower amount is computed below, so this recycle already
            // counts toward it.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RecycledSentinelAmount++;

            if (isCompanionBroken)
            {
                // With initializeCompanionEntirely false, RepairAction only reactivates the alive
                // object and reinserts it into ActiveCompanions at the old index; it also counts
                // as a repair because startOfTurnRepair is false.
                CheckForBlessingsWithSentinelStartingEffects(runtimeCompanion);

                repairAction.InitializeCompanion(target, false, entireCompanionIndex, false);
            }
            else
            {
                CheckForBlessingsWithSentinelStartingEffects(runtimeCompanion);

                // If the new companion's combined starting effects include the boost effect,
                // WasBoosted is set so RepairAction respawns its dice boosted.
                List<StartingEffect> runtimeEffects = runtimeCompanion.GetCombinedEffects();
                for (int i = 0; i < runtimeEffects.Count; i++)
                {
                    if (runtimeEffects[i].Effect == companionEffects.CompanionEffectsList.BoostEffect)
                    {
                        companionEffects.SetWasBoosted(true);
                    }
                }

                // Recycling an alive companion also counts as breaking one, fires the energy
                // absorber omen and strips all current effects with their callbacks before
                // reinitializing.
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.BrokenSentinelAmount++;
                ReferenceSingleton<HeveliusOmensHandler>.Instance.ActivateEnergyAbsorberOmen();
                companionEffects.RemoveAllEffectsWithCallbacks();
            }
            companionInitializer.InitializeCompanionEntirelyWithoutStoreDiceRecycle(runtimeCompanion);

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(runtimeCompanion.CompanionData);

            // Target Empower is half the run's recycle count rounded down, and only the difference
            // from the current Empower is cast; e.g. 5 recycles gives 2, and a companion already
            // holding 1 Empower receives 1 more.
            int empowerAmmount = companionEffects.IsEffectActiveGetAmount(empowerEffect, false);
            int empoweredAmount = Mathf.FloorToInt(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RecycledSentinelAmount / 2f);
            if (empoweredAmount > 0)
            {
                empowerEffectAction.CastTargetAmount(companionAliveGameObject, empoweredAmount - empowerAmmount, source);
            }

            // Passing recycle as true makes RepairAction stop the old dice's movement coroutines,
            // clear Discarding and kill trails before rerolling.
            repairAction.RecycleActionSpawnCompanionDice(companionAliveGameObject, source);
            if (!isCompanionBroken)
            {
                companionEffects.SetJustRecycled(false);
            }
            
        }

        /// <summary>
        /// Merges every omen sentinel starting effect into the new companion: each existing entry
        /// with the same Effect has its amount increased, and when none matches the omen's
        /// StartingEffect is appended; e.g. an omen of Shield 2 on a companion already holding
        /// Shield 3 leaves Shield 5.
        /// </summary>
        private void CheckForBlessingsWithSentinelStartingEffects(RuntimeCompanion runtimeCompanion)
        {
            for (int i = 0; i < ReferenceSingleton<MiscOmensHandler>.Instance.SentinelStartingEffectOmenList.Count; i++)
            {
                StartingEffect blessingStartinEffect = ReferenceSingleton<MiscOmensHandler>.Instance.SentinelStartingEffectOmenList[i];

                bool found = false;
                for (int j = 0; j < runtimeCompanion.StartingEffectsAdded.Count; j++)
                {
                    if (runtimeCompanion.StartingEffectsAdded[j].Effect == blessingStartinEffect.Effect)
                    {
                        runtimeCompanion.StartingEffectsAdded[j].IncreaseEffectAmount(blessingStartinEffect.EffectAmount);
                        found = true;
                    }
                }

                if (!found)
                {
                    runtimeCompanion.StartingEffectsAdded.Add(blessingStartinEffect);
                }
            }
        }

        /// <summary>
        /// Pools the companions of all lists into a local list, so the removals below never touch
        /// the source lists, then filters it before drawing one at random.
        /// </summary>
        private CompanionData GetRandomCompanion(RandomCompanionEnum randomCompanionEnum)
        {
            List<CompanionData> companionList = new List<CompanionData>();

            for (int i = 0; i < companionsListsList.CompanionsLists.Length; i++)
                companionList.AddRange(companionsListsList.CompanionsLists[i].Companions);

            ReferenceSingleton<AssetsReference>.Instance.CompanionReward.CheckRemoveSentinelsFromList(companionList);

            if (randomCompanionEnum == RandomCompanionEnum.RECYCLE)
            {
                // Recycle draws drop the listed exclusions and, for a character at level 0, the
                // entry whose ID without spaces is "UnknownDevice".
                companionList.RemoveAll(companion => companionsListsList.CompanionsThatCantBePickedOnRecycleAction.Contains(companion));

                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel() == 0)
                {
                    companionList.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "UnknownDevice");
                }
            }
            else if (randomCompanionEnum == RandomCompanionEnum.EMULATE)
            {
                companionList.RemoveAll(companion => companionsListsList.CompanionsThatCantBePickedOnEmulate.Contains(companion));
            }
            else if (randomCompanionEnum == RandomCompanionEnum.NO_UNKNOWN_DEVICE)
            {
                // Only this mode and level-0 recycles exclude that entry; EMULATE excludes its own
                // list instead.
                companionList.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "UnknownDevice");
            }

            return companionList.PopRandom();
        }


        /// <summary>
        /// Draws a random companion, then adds every run-modifier sentinel starting effect and one
        /// random effect from the reward table entry at index companionLevel, if that entry has
        /// any.
        /// </summary>
        public RuntimeCompanion GetRuntimeCompanion(int companionLevel, RandomCompanionEnum randomCompanionEnum)
        {
            CompanionData companionData = GetRandomCompanion(randomCompanionEnum);

            if (companionData.CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                List<CompanionData> companionDatas = new List<CompanionData>();
                companionDatas.Add(companionData);
                companionsListsList.SentinelsDiscovered(companionDatas);
            }

            RuntimeCompanion runtimeCompanion = new RuntimeCompanion(companionData, companionLevel);

            List<StartingEffect> sentinelStartingEffectsRunModifiers = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.SentinelStartingEffectsRunModifiers;
            for (int i = 0; i < sentinelStartingEffectsRunModifiers.Count; i++)
            {
                runtimeCompanion.AddStartingEffect(sentinelStartingEffectsRunModifiers[i]);
            }

            StartingEffect[] startingEffects = companionRewardStartingEffect.CompanionRewardStartingEffects[companionLevel].StartingEffects;
            if (startingEffects.Length > 0)
            {
                runtimeCompanion.AddStartingEffect(startingEffects.PickRandom());
            }

            return runtimeCompanion;
        }

        /// <summary>
        /// Builds a companion from the given data with no extra starting effects, still marking it
        /// discovered if needed.
        /// </summary>
        public RuntimeCompanion GetRuntimeCompanion(int companionLevel, CompanionData companionData)
        {
            CompanionData randomCompanionData = companionData;

            if(randomCompanionData.CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                List<CompanionData> companionDatas = new List<CompanionData>();
                companionDatas.Add(randomCompanionData);
                companionsListsList.SentinelsDiscovered(companionDatas);
            }

            RuntimeCompanion runtimeCompanion = new RuntimeCompanion(randomCompanionData, companionLevel);

            return runtimeCompanion;
        }
    }
}
