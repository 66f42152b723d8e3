/*
 * Corrupts a target and arms the caster's over-corruption with a larger follow-up amount.
 * CastTargetAmount runs DefaultCast directly, or, with VFX enabled, enqueues a coroutine ahead of
 * the main action on the actions queue. The coroutine spawns VFX at the caster, waits VFXDelay,
 * spawns a second VFX at the player and then runs DefaultCast.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DevourAction", menuName = "Data/Battle/Battle Actions/Enemy/Devour Action")]
    public class DevourAction : BattleAction
    {
        [Header("Devour")]
        [SerializeField] private CorruptAction corruptAction;
        [SerializeField] private int devourIncreaseAmount;

        [Header("VFX")]
        [SerializeField] private float VFXDelay;

        public CorruptAction CorruptAction => corruptAction;
        public int DevourIncreaseAmount => devourIncreaseAmount;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueBeforeMainActionAction(VFXCoroutine(target, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                DefaultCast(target, amount, source);
            }
        }

        private IEnumerator VFXCoroutine(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(source), 4f);
            yield return new WaitForSeconds(VFXDelay);
            SpawnSecondVFXOnPlayerPosition(4f);
            DefaultCast(target, amount, source);
        }

        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            corruptAction.CastTargetAmount(target, amount, source);
            // Adds devourIncreaseAmount to the cast amount: amount 3 with an increase of 2 gives
            // 5.
            int overCorruptionAmount = amount + devourIncreaseAmount;
            OverCorruptionAction overCorruptionAction = new OverCorruptionAction(this, overCorruptionAmount);
            // The source must carry CorruptedAnimalCorruptionStats; its over-corruption is
            // initialized with an action that wraps this asset and the raised amount.
            source.GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalOverCorruption.Initialize(overCorruptionAction);
        }
    }
}
