/*
 * Places a battle's corrupted animals, and later their minions, into fixed screen slots, taking
 * objects from the pool and recording them in the shared list of active animals. OnPopulateEnemies
 * sets the opening lineup: it either pins the central enemy to the middle slot or shuffles the
 * order with a seed from the map, builds slot positions from scene transforms, and then spawns
 * each animal. Minion spawns run as a coroutine queued on the game's action-queue state, which
 * fills the free front or back slots and can play a VFX first. The On… override setters must be
 * called before that coroutine runs, because it reads the overrides once and then resets them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using GalreNia.Variables;
using GalreNia;


namespace Astrea
{
    public class CorruptedAnimalsPanel : MonoBehaviour
    {
        [Header("CorruptedAnimal Spawn Animation")]
        [SerializeField] float spawnOutsideScreenAdjustment;
        [SerializeField] CorruptedAnimalPositioningAnimation corruptedAnimalPositioningAnimation;

        [Header("Current Corrupted Animals")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] BattleCorruptedAnimals battleCorruptedAnimals;
        [Header("Components")]
        [SerializeField] GameObject corruptedAnimalPrefab;
        [SerializeField] Transform[] corruptedAnimalHolders;

        [Header("Map Handler")]
        [SerializeField] MapHandler mapHandler;

        [Header("Single Enemy Position")]
        [SerializeField] TransformReference singleEnemyTransformReference;
        Vector3 singleEnemyPosition => singleEnemyTransformReference.value.position;

        [Header("Two Enemies Position")]
        [SerializeField] TransformReference firstEnemyTransformReference;
        Vector3 firstEnemyPosition => firstEnemyTransformReference.value.position;
        [SerializeField] TransformReference secondEnemyTransformReference;
        Vector3 secondEnemyPosition => secondEnemyTransformReference.value.position;

        [Header("Three Enemies Position")]
        [SerializeField] TransformReference frontEnemyTransformReference;
        Vector3 frontEnemyPosition => frontEnemyTransformReference.value.position;
        [SerializeField] TransformReference middleEnemyTransformReference;
        Vector3 middleEnemyPosition => middleEnemyTransformReference.value.position;
        [SerializeField] TransformReference backEnemyTransformReference;
        Vector3 backEnemyPosition => backEnemyTransformReference.value.position;

        /// <summary>
        /// Slot positions rebuilt by UpdatePositionValues and indexed the same way as
        /// corruptedAnimalHolders; in the three-slot layout, 0 is front, 1 is middle and 2 is back.
        /// </summary>
        Vector3[] spawnPositions;
        /// <summary>
        /// One-shot overrides where zero means "use the default" (2 s final wait, 0.1 s VFX wait);
        /// SpawnMinionsCoroutine clears them after each run.
        /// </summary>
        float overrideSpawnMinionsFinalDelay = 0f;
        float overrideSpawnMinionDelayWithVFX = 0f;
        GameObject spawnMinionVFX = null;

        public void OnPopulateEnemies()
        {
            currentCorruptedAnimals.ClearActiveCorruptedAnimals();

            int totalEnemies = battleCorruptedAnimals.CorruptedAnimals.Length;
            // A corruption-source or always-middle battle forces the three-slot layout even with
            // fewer animals and swaps entries 0 and 1; any other battle shuffles the array after
            // seeding Unity's random state from the map and player tracker.
            if ((mapHandler.CorruptionSourceBattle && !mapHandler.CorruptionSourceBattleIgnorePositioning) || mapHandler.IsAlwaysSpawnInTheMiddleBattle)
            {
                totalEnemies = 3;
                battleCorruptedAnimals.CorruptedAnimals.SwitchPlaces(0, 1);
            }
            else
            {
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
                battleCorruptedAnimals.CorruptedAnimals.Shuffle();
            }
            UpdatePositionValues(totalEnemies);

            for (int i = 0; i < battleCorruptedAnimals.CorruptedAnimals.Length; i++)
            {
                int spawnPositionIndex = i;
                // Flagged animals go to slot 1 wherever they sit in the array, and the rest use
                // their index; for example, two unflagged animals take slots 0 and 1 of the
                // two-slot layout.
                if ((battleCorruptedAnimals.CorruptedAnimals[i].CorruptionSource && battleCorruptedAnimals.CorruptedAnimals[i].IgnoreCorruptionSourcePositioning == false) || battleCorruptedAnimals.CorruptedAnimals[i].AlwaysSpawnInTheMiddle)
                {
                    spawnPositionIndex = 1;
                }

                SpawnCorruptedAnimal(battleCorruptedAnimals.CorruptedAnimals[i], spawnPositionIndex, battleCorruptedAnimals.CorruptedAnimals[i].AnimationData.AstreaFirstPhase);
            }
        }

        /// <summary>
        /// Only amounts 1, 2 and 3 build a new array, so any other amount leaves the previous
        /// spawnPositions in place; positions are read from the transform references at the moment
        /// of the call.
        /// </summary>
        void UpdatePositionValues(int amount) 
        {
            if(amount == 1)
            {
                spawnPositions = new Vector3[] { singleEnemyPosition };
            }
            else if(amount == 2)
            {
                spawnPositions = new Vector3[] { firstEnemyPosition, secondEnemyPosition };
            }
            else if(amount == 3)
            {
                spawnPositions = new Vector3[] { frontEnemyPosition, middleEnemyPosition, backEnemyPosition };
            }
        }

        /// <summary>
        /// i picks both the parent holder and the position, and each call appends to the active
        /// list in call order, not slot order.
        /// </summary>
        void SpawnCorruptedAnimal(CorruptedAnimalData corruptedAnimalData, int i, bool astreaFirstPhase)
        {
            GameObject items = ReferenceSingleton<PoolHandler>.Instance.GetObject(corruptedAnimalPrefab.name, corruptedAnimalHolders[i]);
            currentCorruptedAnimals.activeCorruptedAnimals.Add(items);
            items.transform.position = spawnPositions[i];

            // In this phase only the animal in slot 1 is initialized and then hidden; for any
            // other slot, the list entry at index i is deactivated without being initialized.
            if (astreaFirstPhase)
            {
                if (i == 1)
                {
                    items.GetComponent<CorruptedAnimalInitializer>().Initialize(corruptedAnimalData, true, false);
                    items.SetActive(false);
                }
                else
                {
                    currentCorruptedAnimals.activeCorruptedAnimals[i].SetActive(false);
                }
            }
            else
            {
                items.GetComponent<CorruptedAnimalInitializer>().Initialize(corruptedAnimalData, true, false);
            }
        }

        public void OnSpawnMinions(List<CorruptedAnimalData> corruptedAnimals)
        {
            int totalCurrentEnemies = currentCorruptedAnimals.activeCorruptedAnimals.Count;
            // Keeps the total at three at most: with three active nothing spawns, with two one
            // random minion is picked, and with one two are picked with repeats allowed; any other
            // count passes the list on unchanged.
            if(totalCurrentEnemies == 3)
            {
                return;
            }
            else if(totalCurrentEnemies == 2)
            {
                corruptedAnimals = corruptedAnimals.PickRandom(1);
            }
            else if (totalCurrentEnemies == 1)
            {
                corruptedAnimals = corruptedAnimals.PickRandomCanPickMoreThanOnce(2);
            }

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The coroutine's body does not start until the queue first iterates it, so the active
            // check, slot choice and override reads all happen at that later point.
            gameStateManager.ActionsQueueState.EnqueueAfterAction(SpawnMinionsCoroutine(corruptedAnimals));
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
        }

        /// <summary>
        /// Same queuing as OnSpawnMinions, but the caller's list is used with no trimming by enemy
        /// count.
        /// </summary>
        public void OnSpawnMinionsUsingMinionsListWithoutModifications(List<CorruptedAnimalData> corruptedAnimals)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueAfterAction(SpawnMinionsCoroutine(corruptedAnimals));
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
        }

        IEnumerator SpawnMinionsCoroutine(List<CorruptedAnimalData> corruptedAnimals)
        {
            if(currentCorruptedAnimals.IsAnyEnemyActive() == false) { yield break; }

            UpdatePositionValues(3);

            int totalCurrentEnemies = currentCorruptedAnimals.activeCorruptedAnimals.Count;
            List<System.Action> spawnMinionActions = new List<System.Action>();

            for (int i = 0; i < corruptedAnimals.Count; i++)
            {
                // With one current enemy, minion 0 goes front (0) and minion 1 goes back (2);
                // otherwise every minion goes front when the first list entry is the corruption
                // source, and back when it is not.
                int spawnPositionIndex = 0;
                if (totalCurrentEnemies == 1)
                {
                    if (i == 1) { spawnPositionIndex = 2; }
                }
                else if (currentCorruptedAnimals.activeCorruptedAnimals[0] != currentCorruptedAnimals.GetCorruptionSource())
                {
                    spawnPositionIndex = 2;
                }

                CorruptedAnimalData corruptedAnimal = corruptedAnimals[i];
                Vector3 finalPosition = spawnPositions[spawnPositionIndex];
                // Each closure captures locals declared inside the loop, so every deferred spawn
                // keeps its own slot, data and position.
                spawnMinionActions.Add(() =>
                {
                    GameObject items = ReferenceSingleton<PoolHandler>.Instance.GetObject(corruptedAnimalPrefab.name, corruptedAnimalHolders[spawnPositionIndex]);
                    // Back-slot spawns are appended and all others are put at the head, so the
                    // list reads front to back; with one enemy E this gives [minion0, E, minion1].
                    if (spawnPositionIndex == 2)
                    {
                        currentCorruptedAnimals.activeCorruptedAnimals.Add(items);
                    }
                    else
                    {
                        currentCorruptedAnimals.activeCorruptedAnimals.Insert(0, items);
                    }
                    items.transform.position = finalPosition;
                    items.GetComponent<CorruptedAnimalInitializer>().Initialize(corruptedAnimal, false, false);
                });

                // The VFX starts at each target slot during this first loop, so it plays before
                // any minion object appears.
                if (spawnMinionVFX) ReferenceSingleton<VFXHandler>.Instance.GetVFX(spawnMinionVFX, spawnPositions[spawnPositionIndex], 4f);
            }

            // Wait for VFX
            if (spawnMinionVFX) yield return new WaitForSeconds(overrideSpawnMinionDelayWithVFX > 0f ? overrideSpawnMinionDelayWithVFX : 0.1f);

            // Minions are created only after the VFX wait, and all of them appear in the same
            // frame.
            for (int i = 0; i < spawnMinionActions.Count; i++)
            {
                spawnMinionActions[i].Invoke();
            }

            // The final wait holds the action queue here before it moves on.
            yield return new WaitForSeconds(overrideSpawnMinionsFinalDelay > 0 ? overrideSpawnMinionsFinalDelay : 2f);

            // The overrides and VFX are cleared so that each one applies to a single minion spawn
            // only.
            overrideSpawnMinionsFinalDelay = 0f;
            overrideSpawnMinionDelayWithVFX = 0f;
            spawnMinionVFX = null;
        }

        public void OnOverrideSpawnMinionsFinalDelay(float overrideSpawnMinionsFinalDelay)
        {
            this.overrideSpawnMinionsFinalDelay = overrideSpawnMinionsFinalDelay;
        }

        public void OnSpawnMinionVFX(GameObject spawnMinionVFXPrefab)
        {
            spawnMinionVFX = spawnMinionVFXPrefab;
        }

        public void OnOverrideSpawnMinionDelayWithVFX(float overrideSpawnMinionDelayWithVFX)
        {
            this.overrideSpawnMinionDelayWithVFX = overrideSpawnMinionDelayWithVFX;
        }

        /// <summary>
        /// Returns every active animal to the pool and then rebuilds the lineup from the current
        /// battle data.
        /// </summary>
        public void OnChangeBattlePackageDebug()
        {
            StoreAllCorruptedAnimalsPurified();
            OnPopulateEnemies();
        }

        void StoreAllCorruptedAnimalsPurified()
        {

            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(activeCorruptedAnimals[i]);
            }
            // The list is cleared only after the objects are stored, so it never keeps references
            // to pooled objects.
            currentCorruptedAnimals.ClearActiveCorruptedAnimals();
        }
    }

}
