/*
 * Rerolls a corrupted enemy's dice a few frames after the player corrupts it. ActivateOmen queues
 * the reroll coroutine and switches the game to its actions-queue state. The alreadyActivated flag
 * lets only one reroll be pending at a time, and it is cleared when the coroutine ends or finds
 * the enemy defeated. Initialize resets the flag before subscribing through the base class, so a
 * value left from earlier use does not block the first reroll.
 */
using System.Collections;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DisturbingCosmolabeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DisturbingCosmolabeOmenData")]
    public class DisturbingCosmolabeOmenData : OnPlayerCorruptEnemyOmenData
    {
        [Header("Disturbing Cosmolabe")]
        [SerializeField]
        RerollAction rerollAction;

        /// <summary>
        /// True from queuing a reroll until its coroutine clears it.
        /// </summary>
        bool alreadyActivated;

        public override void Initialize(OmenInstance omenInstance)
        {
            alreadyActivated = false;
            base.Initialize(omenInstance);
        }

        public override void ActivateOmen(GameObject target = null)
        {
            // Corrupt events that arrive while a reroll is pending are dropped, not queued again.
            if (alreadyActivated)
                return;

            alreadyActivated = true;
            GameStateManager t_GameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The reroll is enqueued first, then the game is put into the actions-queue state to
            // run it.
            t_GameStateManager.ActionsQueueState.EnqueueAfterAction(ActivateReroll(target));
            t_GameStateManager.SetActionsQueueState();
        }

        IEnumerator ActivateReroll(GameObject target)
        {
            // The wait lets the corruption result settle, so the defeat check reads current stats.
            // A defeated target returns early and clears alreadyActivated, so later corrupt
            // events can still queue a reroll.
            yield return InvokeAlternatives.WaitForFrames(3);

            if (target.GetComponent<CorruptionStats>().IsDefeated())
            {
                alreadyActivated = false;
                yield break;
            }

            CorruptedAnimalActivation corruptedAnimalActivation = target.GetComponent<CorruptedAnimalActivation>();

            // With no basic dice spawned there is nothing to reroll, but the flag is still cleared
            // below.
            if (corruptedAnimalActivation.BasicDiceSpawned)
            {
                rerollAction.ExternalCast(corruptedAnimalActivation.GetDiceInstancesToRoll(), RollDiceActionType.EXTERNALREROLL);
            }

            // The flag stays set for 0.1 s after the reroll starts, so corrupt events during that
            // time are ignored.
            yield return new WaitForSeconds(0.1f);

            alreadyActivated = false;
        }
    }
}
