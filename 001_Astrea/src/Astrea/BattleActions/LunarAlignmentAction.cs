/*
 * Sets every purify action value on the dice in play (hand, corrupted animals and companions) to
 * finalValue, and triggers one purify omen. The omen's amount is the number of purify actions
 * found, times amount. The first die changed carries the particle and the omen callback through
 * its VFX. Without VFX, the omen is activated directly at the end.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "LunarAlignmentAction", menuName = "Data/Battle/Battle Actions/Moonie/LunarAlignment Action")]
    public class LunarAlignmentAction : ReductionAction
    {
        public override void CastAmount(int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            bool setPurify = false;
            // Counted before any values change; it counts purify actions, not their values.
            // Example: two dice, one with a purify first and second action, give 3, and with
            // amount 2 the omen receives 6.
            int purifyAmount = GetPurifyAmount(amount);
            List<DiceInstance> diceInstancesToDecrease = GetDiceInstancesToDecrease();
            for (int i = 0; i < diceInstancesToDecrease.Count; i++)
            {
                DiceInstance diceInstance = diceInstancesToDecrease[i];
                bool wasChanged = false;
                bool particle = false;
                Action action = null;
                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    diceInstance.ActionFace.ActionValue = finalValue;
                    wasChanged = true;
                    // setPurify makes sure only one die carries the particle and the omen
                    // callback, so the omen is scheduled once.
                    if (!setPurify)
                    {
                        setPurify = true;
                        particle = true;
                        // The callback given to the VFX schedules the omen 0.5 seconds after the
                        // VFX invokes it.
                        action = delegate () { InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, delegate () { targetToPurifyLogic.ActivateOmen(purifyAction, purifyAmount, source: source, corruptionPurifyModifierEnum: CorruptionPurifyModifierEnum.NONE); }); };
                    }
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                {
                    diceInstance.ActionFace.SecondActionValue = finalValue;
                    wasChanged = true;
                    if (!setPurify)
                    {
                        setPurify = true;
                        particle = true;
                        action = delegate () { InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, delegate () { targetToPurifyLogic.ActivateOmen(purifyAction, purifyAmount, source: source, corruptionPurifyModifierEnum: CorruptionPurifyModifierEnum.NONE); }); };
                    }
                }

                if (wasChanged)
                {
                    // Removes the modifier matching battleActionInteractionEnum, but only from
                    // dice whose purify value was set.
                    diceInstance.ActionFace.RemoveActionValueModifier(battleActionInteractionEnum);
                    diceInstance.UpdateDiceFace();

                    if (IsVFXEnabled()) GetVFX(0).GetComponent<DiceToPlayerToBurstVFX>().Initialize(diceInstance.transform.position, particle, action);
                }
            }
            // Without VFX no callback exists, so the omen is activated here directly.
            if (!IsVFXEnabled()) targetToPurifyLogic.ActivateOmen(purifyAction, purifyAmount, source: source);
        }

        List<DiceInstance> GetDiceInstancesToDecrease()
        {
            // A fresh list on each call, gathered in hand, enemy, companion order.
            var presentDices = new List<DiceInstance>();
            presentDices.AddRange(ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices);
            presentDices.AddRange(currentCorruptedAnimals.GetEnemiesDiceInstances());
            presentDices.AddRange(currentCompanions.GetSentinelsDiceInstances());
            return presentDices;
        }

        public int GetPurifyAmount(int amount)
        {
            // Returns 0 when there is no hand-positioning manager instance.
            if (ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance == null) return 0;

            int purifyAmount = 0;
            List<DiceInstance> diceInstancesToDecrease = GetDiceInstancesToDecrease();

            for (int i = 0; i < diceInstancesToDecrease.Count; i++)
            {
                DiceInstance diceInstance = diceInstancesToDecrease[i];
                if (diceInstance.ActionFace.BattleAction is PurifyAction) purifyAmount++;
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is PurifyAction) purifyAmount++;
            }
            return purifyAmount * amount;
        }
    }
}
