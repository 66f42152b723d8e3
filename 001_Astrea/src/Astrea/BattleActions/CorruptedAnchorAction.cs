/*
 * Corrupts a target by an amount taken from the player's current corruption, handing the actual
 * corruption to a serialized CorruptAction. CastTarget applies it at once, or, with VFX enabled,
 * enqueues a coroutine on the game state manager's actions queue and switches to that queue state.
 * The coroutine plays the sound, waits sfxDelay, spawns the VFX, waits corruptedAnchorVFXDelay and
 * only then corrupts. The amount is therefore read at that later moment, not when CastTarget was
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Variables;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CorruptedAnchorAction", menuName = "Data/Battle/Battle Actions/Enemy/CorruptedAnchor Action")]
    public class CorruptedAnchorAction : BattleAction
    {
        [Header("Purify Action")]
        [SerializeField] private CorruptAction corruptAction;

        [Header("Player Game Object")]
        [SerializeField] private GameObjectReference playerGameObjectReference;

        [Header("VFX")]
        [SerializeField]
        private float corruptedAnchorVFXDelay;

        [SerializeField]
        private float sfxDelay;

        public CorruptAction CorruptAction => corruptAction;
        private float GetPlayerCurrentCorruption() => playerGameObjectReference.value.GetComponent<CorruptionStats>().CurrentCorruption;

        /// <summary>
        /// Truncates the player's corruption before subtracting it from 6: a corruption of 2.7
        /// becomes 2, which gives an amount of 4.
        /// </summary>
        public int GetCurrentCorruptionAmount() => 6 - (int)GetPlayerCurrentCorruption();
        public override void CastTarget(GameObject target, GameObject source)
        {
            // Without VFX nothing is queued, so the corruption lands inside this call.
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CorruptedAnchorVFX(target, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                corruptAction.CastTargetAmount(target, GetCurrentCorruptionAmount(), source);
            }
        }

        private IEnumerator CorruptedAnchorVFX(GameObject target, GameObject source)
        {
            PlaySFX();

            yield return new WaitForSeconds(sfxDelay);

            SpawnVFX(GetVFXOwnerPosition(target), 5f);

            yield return new WaitForSeconds(corruptedAnchorVFXDelay);
            corruptAction.CastTargetAmount(target, GetCurrentCorruptionAmount(), source);
        }
    }

}
