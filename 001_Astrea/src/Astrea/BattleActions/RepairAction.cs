/*
 * Brings broken companions back to battle and rerolls their dice. InitializeCompanion hides the
 * broken object, reactivates the alive companion object, reinserts it into ActiveCompanions and
 * removes it from DecayedCompanions. SpawnCompanionDice then waits a few frames, spawns each
 * companion's dice, enables them and rerolls them as a repair roll. Single and area casts share
 * these steps, and RecycleAction and the repair subclasses reuse InitializeCompanion,
 * GetAliveCompanion and RecycleActionSpawnCompanionDice.
 */
using System;
using System.Collections.Generic;
using Astrea.RunModifiers;
using NaughtyAttributes;
using UnityEngine.Events;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RepairAction", menuName = "Data/Battle/Battle Actions/Hevelius/Repair Action")]
    public class RepairAction : BattleAction
    {
        [Header("Achievement")]
        [SerializeField] private AchievementData astralTinkererAchievementData;

        private CurrentCompanions currentCompanions => ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable only with exactly one or two runtime companions and fewer of them active;
            // e.g. 2 runtime with 1 active is true, while 3 runtime companions never qualify.
            return (currentCompanions.ActiveCompanions.Count < 2 && currentCompanions.RuntimeCompanions.Count == 2) || (currentCompanions.ActiveCompanions.Count < 1 && currentCompanions.RuntimeCompanions.Count == 1);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            // Interaction is blocked from the start of the repair until the dice are rerolled.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);
            InitializeCompanion(target, true);

            GameObject aliveCompanion = GetAliveCompanion(target);

            List<GameObject> targets = new List<GameObject>();
            targets.Add(aliveCompanion);

            List<bool> boostedList = new List<bool>();
            // WasBoosted is read after InitializeCompanion and kept in a list parallel to targets
            // for SpawnCompanionDice.
            boostedList.Add(aliveCompanion.GetComponent<CompanionEffects>().WasBoosted);

            SpawnCompanionDice(targets, false, source, boostedList);
            SpawnVFX(GetVFXOwnerPosition(target), 5f);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);

            List<GameObject> aliveCompanions = new List<GameObject>();
            List<bool> boostedList = new List<bool>();
            for (int i = 0; i < targets.Count; i++)
            {
                InitializeCompanion(targets[i], true);
                SpawnVFX(GetVFXOwnerPosition(targets[i]), 5f);
                GameObject aliveCompanion = GetAliveCompanion(targets[i]);
                aliveCompanions.Add(aliveCompanion);
                boostedList.Add(aliveCompanion.GetComponent<CompanionEffects>().WasBoosted);
            }

            SpawnCompanionDice(aliveCompanions, false, source, boostedList);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }
        }

        /// <summary>
        /// Repair counters and the achievement check run unless startOfTurnRepair is set; the
        /// achievement compares RearmedAndRepairedSentinelAmount with its threshold.
        /// </summary>
        public void InitializeCompanion(GameObject target, bool initializeCompanionEntirely, int oldCompanionIndex = -1, bool startOfTurnRepair = false)
        {
            if (!startOfTurnRepair)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RepairedSentinelAmount++;
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RearmedAndRepairedSentinelAmount >= astralTinkererAchievementData.AchievementVariableAmount)
                {
                    astralTinkererAchievementData.Unlock();
                }
            }

            // Deactivates the broken object, which is the target's parent.
            target.transform.parent.gameObject.SetActive(false);

            CompanionInitializer companionInitializer = GetAliveCompanion(target).GetComponent<CompanionInitializer>();
            companionInitializer.gameObject.SetActive(true);

            // The companion is reinserted at its old position, taken from oldCompanionIndex or
            // looked up from its RuntimeCompanion; e.g. with A broken and active [B], A at index 0
            // gives [A, B]. With no active companions it is simply appended.
            if (currentCompanions.ActiveCompanions.Count > 0)
            {
                int companionIndex = oldCompanionIndex == -1 ? currentCompanions.GetCompanionIndex(companionInitializer.RuntimeCompanion) : oldCompanionIndex;
                currentCompanions.ActiveCompanions.Insert(companionIndex, companionInitializer.gameObject);
            }
            else
            {
                currentCompanions.ActiveCompanions.Add(companionInitializer.gameObject);
            }

            currentCompanions.DecayedCompanions.Remove(companionInitializer.gameObject);

            if (initializeCompanionEntirely)
            {
                companionInitializer.InitializeCompanionEntirelyRepairAction(startOfTurnRepair);
            }
        }
        
        /// <summary>
        /// The dice work runs three frames later through the coroutine handler; boostedList[i]
        /// decides whether targets[i] is turned boosted before its dice spawn, so both lists must
        /// match in length and order.
        /// </summary>
        protected void SpawnCompanionDice(List<GameObject> targets, bool recycle, GameObject source, List<bool> boostedList)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 3, () => {
                List<DiceInstance> diceInstances = new List<DiceInstance>();
                for (int i = 0; i < targets.Count; i++)
                {
                    CompanionAbility companionAbility = targets[i].GetComponent<CompanionAbility>();
                    if (boostedList[i])
                    {
                        companionAbility.TurnOnBoosted();
                    }
                    companionAbility.Spawn3DDice();
                    diceInstances.AddRange(companionAbility.GetDiceInstancesToRoll(false));
                }
                EnableDiceInstances(diceInstances, recycle);
                // All spawned dice are rerolled together as one REPAIR roll from the given source.
                ReferenceSingleton<AssetsReference>.Instance.RerollAction.ExternalCast(diceInstances, RollDiceActionType.REPAIR, source);
            });

        }

        /// <summary>
        /// In recycle mode existing dice may still be moving or discarding, so those are halted
        /// first; every die is then enabled as a companion die.
        /// </summary>
        private void EnableDiceInstances(List<DiceInstance> diceInstances, bool recycle)
        {
            for (int i = 0; i < diceInstances.Count; i++)
            {
                if (recycle)
                {
                    diceInstances[i].DiceMovement.StopAllCoroutines();
                    diceInstances[i].Discarding = false;
                    diceInstances[i].KillTrail();
                }

                diceInstances[i].ToggleActionEnabled(true);
                diceInstances[i].ToggleCompanionDice(true);
            }
        }

        public void RecycleActionSpawnCompanionDice(GameObject target, GameObject source)
        {
            List<GameObject> targets = new List<GameObject>();
            targets.Add(target);

            List<bool> boostedList = new List<bool>();
            boostedList.Add(target.GetComponent<CompanionEffects>().WasBoosted);

            SpawnCompanionDice(targets, true, source, boostedList);
        }

        /// <summary>
        /// Assumes the target sits under the broken object and that the alive companion is the
        /// first child of the broken object's parent.
        /// </summary>
        protected GameObject GetAliveCompanion(GameObject target)
        {
            return target.transform.parent.parent.GetFirstChild().gameObject;
        }
    }
}
