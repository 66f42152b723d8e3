/*
 * Purifies one target with lightning whose strike count is the player's current corruption plus
 * additionalTimesAmount. With VFX enabled the cast is queued as a coroutine on the game state's
 * action queue. The coroutine plays SFX, spawns an effect at the player, waits vfxDelay and then
 * fires, spawning a second effect on the target. Otherwise the lightning fires immediately.
 */
using System;
using System.Collections;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SharkRuptureAction", menuName = "Data/Battle/Battle Actions/Cellarius/SharkRupture Action")]
    public class SharkRuptureAction : BattleAction
    {
        [Header("Purify Action")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;
        [SerializeField] private int additionalTimesAmount = 2;
        
        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public PurifiedLightningAction PurifiedLightningAction => purifiedLightningAction;
        public int AdditionalTimesAmount => additionalTimesAmount;
        public PurifyAction PurifyAction => purifyAction;
        
        public int GetPlayerCurrentCorruption()
        {
            // CurrentCorruption is cast to int before the bonus is added; e.g. corruption 5 with
            // the default bonus of 2 gives 7 strikes.
            return (int)ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<CorruptionStats>().CurrentCorruption + additionalTimesAmount;
        }
        
        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXDelay(target, purifyAmount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                purifiedLightningAction.SingleTargetCastDefault(target, GetPlayerCurrentCorruption(), purifyAmount, source);
            }
        }

        private IEnumerator VFXDelay(GameObject target, int purifyAmount, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(3);
            yield return new WaitForSeconds(vfxDelay);
            // Corruption is read after the delay, so the count reflects its value when the
            // lightning fires.
            purifiedLightningAction.SingleTargetCastDefault(target, GetPlayerCurrentCorruption(), purifyAmount, source, () =>
            {
                // The callback spawns the second effect at the target's VFX position.
                SpawnSecondVFX(GetVFXOwnerPosition(target), 3f);
            });
        }
    }
}
