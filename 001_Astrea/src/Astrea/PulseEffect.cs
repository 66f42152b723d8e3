/*
 * Applies a pulse at the start of the owner's turn. Activation queues PulseCoroutine, which after
 * short waits shows the visuals and then corrupts or purifies every unit returned by
 * CurrentActiveUnits by the effect amount. corruptionPulse picks one direction for all units. When
 * increaseCorruptionReceived is set, the description gains a line from tormentEffect, using either
 * the fixed amount or the pulse amount. The three public properties expose those settings to other
 * code.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PulseEffect", menuName = "Data/Battle/Effects/Pulse Effect")]
    public class PulseEffect : Effect
    {
        [SerializeField] private bool corruptionPulse;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        [Header("Description")] [SerializeField]
        private BattleActions.BattleAction battleAction;

        /// <summary>
        /// Hidden in the inspector when corruptionPulse is set; the getter still returns whatever
        /// value is stored.
        /// </summary>
        [Header("Corruption Increase")] [SerializeField] [HideIf("corruptionPulse")]
        private bool increaseCorruptionReceived;

        [SerializeField] [ShowIf("increaseCorruptionReceived")]
        private Effect tormentEffect;

        [SerializeField] [ShowIf("increaseCorruptionReceived")]
        private bool enableIncreaseCorruptionReceivedFixedAmount;

        [SerializeField] [ShowIf("enableIncreaseCorruptionReceivedFixedAmount")]
        private int increaseCorruptionReceivedFixedAmount;

        public bool IncreaseCorruptionReceived => increaseCorruptionReceived;
        public bool EnableIncreaseCorruptionReceivedFixedAmount => enableIncreaseCorruptionReceivedFixedAmount;
        public int IncreaseCorruptionReceivedFixedAmount => increaseCorruptionReceivedFixedAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string atTheStart = localizationManager.GetLocalizedAtTheStartOfItsTurn();
            string effectDescription = battleAction.GetActionDescription(amount);
            return atTheStart + effectDescription + GetIncreaseCorruptionReceivedDescription(amount) +
                   AppendedDescription();
        }


        string GetIncreaseCorruptionReceivedDescription(int amount)
        {
            if (increaseCorruptionReceived)
            {
                // Example: with the fixed amount enabled at 2, a pulse of 5 describes the torment
                // with 2; with it disabled, the description uses 5.
                int pulseIncreaseAmount = enableIncreaseCorruptionReceivedFixedAmount
                    ? increaseCorruptionReceivedFixedAmount
                    : amount;
                // The torment text starts on a new line after the action description;
                // tormentEffect must be assigned whenever increaseCorruptionReceived is true.
                return "\n" + tormentEffect.GetEffectDescription(pulseIncreaseAmount);
            }

            return "";
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Uses a dedicated enqueue method rather than EnqueueAction and passes false to
            // SetState. The amount is returned unchanged, so the pulse does not count down.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueNefariousPulseDischargeRuinAction(PulseCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false);
            return effectAmount;
        }

        IEnumerator PulseCoroutine(int effectAmount, GameObject effectOwner)
        {
            // The sequence is 0.2 s, then the activation mark, then 0.5 s, so units are affected
            // 0.7 s after the coroutine starts, followed by a 0.6 s tail.
            yield return new WaitForSeconds(0.2f);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);
            yield return new WaitForSeconds(0.5f);
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 5);
            if(IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }

            // Each unit receives the full amount; an empty list changes no unit, but the visuals
            // still play.
            var gameObjectList = currentActiveUnits.GetCurrentActiveUnits();
            for (int i = 0; i < gameObjectList.Count; i++)
            {
                var corruptionStats = gameObjectList[i].GetComponent<CorruptionStats>();
                if (corruptionPulse)
                {
                    //Corrupt
                    corruptionStats.Corrupt(effectAmount);
                }
                else
                {
                    //Purify
                    corruptionStats.Purify(effectAmount);
                }
            }

            yield return new WaitForSeconds(0.6f);
        }
    }
}
