/*
 * Fully purifies a companion's corruption and turns the amount purified into a follow-up battle
 * action through an OmenLogic. Casting is allowed when any active companion has a corruption
 * percentage above zero, and a target qualifies only with corruption above zero. The cast queues a
 * coroutine on the game state's action queue that optionally waits for VFX, purifies all current
 * corruption with PIERCE, runs the auto-cast cancel check, optionally waits again and then
 * activates the omen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RestorationBurstAction", menuName = "Data/Battle/Battle Actions/Hevelius/RestorationBurst Action")]
    public class RestorationBurstAction : BattleAction
    {
        [Header("Sacrifice Companion Action")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] protected BattleAction battleAction;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private float vfxDelay;
        [SerializeField] private float purifyDelay;
        public BattleAction BattleAction => battleAction;

        public override bool CheckCondition(GameObject target, int actionValue)
        {
            return target.GetComponent<CorruptionStats>().CurrentCorruption > 0;
        }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            List<GameObject> companions = currentCompanions.ActiveCompanions;
            if (companions.Count > 0)
            {
                for (int i = 0; i < companions.Count; i++)
                {
                    if (companions[i].GetComponent<CorruptionStats>().GetCorruptionPercentage() > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(RestorationBurstCoroutine(target, amount, source), false);
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator RestorationBurstCoroutine(GameObject target, int amount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                PlaySFX();
                SpawnVFX(GetVFXOwnerPosition(target), 0f);
                // Both waits are skipped when VFX are disabled, so the purify and omen happen at
                // once.
                yield return new WaitForSeconds(vfxDelay);
            }
            
            CompanionCorruptionStats companionCorruptionStats = target.GetComponent<CompanionCorruptionStats>();
            // Purifies the companion's whole current corruption, with any fractional part dropped
            // by the int cast.
            int amountToPurify = (int)companionCorruptionStats.CurrentCorruption;
            // The value returned by Purify, not the requested amount, scales the omen below.
            int amountToDealPurify = companionCorruptionStats.Purify(amountToPurify, source, CorruptionPurifyModifierEnum.PIERCE);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            if (IsVFXEnabled())
            {
                yield return new WaitForSeconds(purifyDelay);
            }
            
            // The omen amount is the cast amount times the purify result; e.g. amount 2 with 5
            // returned activates with 10.
            omenLogic.ActivateOmen(battleAction, amount * amountToDealPurify, target, source);
        }
    }
}
