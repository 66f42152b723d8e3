/*
 * Aura that disables the player's runes. Each activation queues a start-of-turn coroutine and
 * switches to the actions queue state. The coroutine does nothing if the owner is defeated;
 * otherwise it plays the aura holder's feedback and disables all runes between short waits.
 * Removal re-enables runes through PlayerCurrentRunes unless another sentinel still holds the
 * aura.
 */
using Astrea.BattleActions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SilencingAuraEffect", menuName = "Data/Battle/Effects/Enemy/SilencingAura Effect")]
    public class SilencingAuraEffect : AuraEffects
    {
        [Header("Silencing Aura Effect")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// When true, removal does nothing while any other non-source corrupted animal has this
        /// effect active, so the runes stay disabled.
        /// </summary>
        [SerializeField] private bool checkIfOtherSentinelWithSameEffect;
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueStartOfTurnAction(SilenceCoroutine(effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);

            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if(checkIfOtherSentinelWithSameEffect)
            {
                List<GameObject> corruptedAnimals = currentCorruptedAnimals.GetCorruptedAnimalsNotCorruptionSource();

                for (int i = 0; i < corruptedAnimals.Count; i++)
                {
                    if (corruptedAnimals[i] != effectOwner)
                    {
                        if(corruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsEffectActive(this))
                        {
                            return;
                        }
                    }
                }
            }

            playerCurrentRunes.SilencingAuraRemovedActivateRunes();
        }

        public IEnumerator SilenceCoroutine(GameObject effectOwner)
        {
            // A defeated owner silences nothing.
            if (effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                yield break;
            }

            // The 0.3 s wait before and the 0.6 s wait after the rune change give the feedback
            // time to play.
            yield return new WaitForSeconds(0.3f);

            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();

            currentCorruptedAnimals.PlayFeedbackOfCorruptedAnimalWithSilencingAura();
            playerCurrentRunes.DisableAllRunes();

            yield return new WaitForSeconds(0.6f);
        }
    }
}
