/*
 * Extends the minimum-astrium wrapper so that a cast on a target always goes through the actions
 * queue, whatever the VFX settings. The queued coroutine runs the inherited forwarding with its
 * cancel check held back, waits three frames, activates the configured star ability on the
 * player's Orion astrarium when that component is present, and only then runs the cancel check.
 */
using System.Collections;
using Astrea.GameElements;
using GalreNia;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "KarmicExchangeAction", menuName = "Data/Battle/Battle Actions/Orion/KarmicExchange Action")]
    public class KarmicExchangeAction : BattleActionWithMinimumAstriumAction {
        [SerializeField]
        private StarAbility starAbility;
        [SerializeField]
        private int karmicOrbActivationAmount = 1;
        public StarAbility StarAbility {
            get {
                return this.starAbility;
            }
        }
        public int KarmicOrbActivationAmount {
            get {
                return this.karmicOrbActivationAmount;
            }
        }
        public override void CastTargetAmount(GameObject target, int amount, GameObject source) {
            // Replaces the inherited VFX-delay logic: this path is always enqueued.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.CastTargetAmountCoroutine(target, amount, source), false);
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
        }
        private IEnumerator CastTargetAmountCoroutine(GameObject target, int actionValue, GameObject source) {
            // true suppresses the inherited cancel check so it can run once, after the star
            // ability.
            base.DefaultCastTargetAmount(target, actionValue, source, true);
            // Three frames pass between the forwarded cast and reading the astrarium.
            yield return InvokeAlternatives.WaitForFrames(3, false);
            OrionAstrarium astrarium = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().OrionAstrarium;
            if (astrarium != null) {
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(astrarium.ActivateStarAbility(this.karmicOrbActivationAmount, this.starAbility));
            }
            // Runs whether or not an astrarium was found, so the cancel check is never skipped.
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            yield break;
        }
    }
}
