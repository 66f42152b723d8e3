/*
 * Purifies a target by an amount that doubles when the player has exactly one heart left, then
 * makes the player lose a heart. If VFX are on and the delay flag is set, the work is queued as a
 * coroutine on the game state's action queue, and the queue state is entered. Otherwise
 * purification runs at once and the heart loss is deferred by a few frames. Both paths purify
 * before the heart loss, so the heart count is read while the player still has the heart.
 */
using GalreNia;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AbyssalShatterAction", menuName = "Data/Battle/Battle Actions/Cellarius/AbyssalShatter Action")]
    public class AbyssalShatterAction : BattleAction
    {
        [Header("Purify With Bad Effect Action")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private LoseHeartAction loseHeartAction;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay;

        public PurifyAction PurifyAction { get { return purifyAction; } }
        public LoseHeartAction LoseHeartAction { get { return loseHeartAction; } }

        /// <summary>
        /// Reads the heart count at call time. For example, amount 4 with one heart gives 8; with
        /// two or more hearts it stays 4.
        /// </summary>
        public int GetPurificationAmount(int amount)
        {
            if (AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts == 1)
            {
                return amount * 2;
            }

            return amount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (VFXHandler.Instance.IsVFXEnabled() 
                && enableVFXDelay)
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, amount, source));
                GameStateManager.Instance.SetActionsQueueState();

                return;
            }

            purifyAction.CastTargetAmount(target, GetPurificationAmount(amount), source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            // Deferred through InvokeAfterMultipleFrames with a count of 3, which keeps the heart
            // loss after the purification above.
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, () => loseHeartAction.Cast(source));
        }
        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(target), 3f);

            if(IsVFXEnabled())
            {
                PlaySFX();
            }

            SpawnSecondVFXOnPlayerPosition(3f);

            yield return new WaitForSeconds(vfxDelay);

            purifyAction.CastTargetAmount(target, GetPurificationAmount(amount), source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            yield return new WaitForSeconds(0.1f);

            loseHeartAction.Cast(source);
        }
    }
}
