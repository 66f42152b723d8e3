/*
 * Soul heat tier action that runs its cast through the base CastMultipleSoulHeatTierAction with a
 * callback that casts battleAction on the target. With VFX on and the delay set, the callback
 * queues a coroutine that spawns the VFX, plays the sound and waits vfxDelay before casting.
 * Otherwise the cast and the auto-cancel check run at once.
 */
namespace Astrea.BattleActions
{
    using Astrea.GameElements;
    using GalreNia;
    using NaughtyAttributes;
    using System.Collections;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SunRayAction", menuName = "Data/Battle/Battle Actions/Sothis/SunRay Action")]
    public class SunRayAction : MultipleSoulHeatTierAction
    {
        [Header("VFX")]
        [SerializeField] bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] float vfxDelay;

        public override DiceActionLogic GetDiceActionLogic(int actionValue = -1)
        {
            // Ignores actionValue and always returns the stored diceActionLogic.
            return this.diceActionLogic;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            base.CastMultipleSoulHeatTierAction(() =>
            {
                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, amount, source));
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    // The immediate path spawns no VFX and plays no sound of its own here.
                    battleAction.CastTargetAmount(target, amount, source);
                    base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
                }
            }, null, null, source);
        }

        IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            this.SpawnVFX(this.GetVFXOwnerPosition(target), 4f);

            if(this.IsVFXEnabled())
                this.PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            battleAction.CastTargetAmount(target, amount, source);
            // The auto-cancel check runs only after the wrapped cast, matching the immediate path.
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);

        }
    }
}
