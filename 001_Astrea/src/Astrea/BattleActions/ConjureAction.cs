/*
 * Activates star abilities on the caster's Orion astrarium by queuing a coroutine on the action
 * queue and then switching the game into the queue state. GetActivateAmount can scale the amount
 * by the player's stacks of a configured effect. The VFX coroutine spawns effects, waits vfxDelay
 * and then activates; the non-VFX coroutine activates at once. An optional extra action is fired
 * through its omen logic before the conjure. With righteousConjuration, the passed amount is
 * zeroed after that extra action, so it no longer adds to the activation.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions 
{
    [CreateAssetMenu(fileName = "ConjureAction", menuName = "Data/Battle/Battle Actions/Orion/Conjure Action")]
    public class ConjureAction : BattleAction
    {
        [Header("Action Specifics")]       
        [SerializeField] private bool enableBasedOnEffect;
        [ShowIf("enableBasedOnEffect")][SerializeField] private Effect activateStarBasedEffect;
        [ShowIf("enableBasedOnEffect")][SerializeField] private float effectMultiplier;

        [Header("Aquarian Puzzle Workaround")]
        [SerializeField] private bool lastStarActivationWithDelay;
        [ShowIf("lastStarActivationWithDelay")][SerializeField] private GalreNia.Events.VoidEvent OnActivateLastStarActivationWithDelay;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        [Header("Extra Action")]
        [SerializeField] private bool enableBattleActionBeforeConjure;
        [ShowIf("enableBattleActionBeforeConjure")][SerializeField] private BattleAction battleActionBeforeConjure;
        [ShowIf("enableBattleActionBeforeConjure")][SerializeField] private OmenLogic battleActionBeforeConjureOmenLogic;

        [Header("Righteous Conjuration")]
        [SerializeField] private bool righteousConjuration;

        /// <summary>
        /// This is the reciprocal of the multiplier rounded up; for example, 0.5 gives 2 and 0.3
        /// gives ceil(3.33) = 4.
        /// </summary>
        public int EffectDivider => Mathf.CeilToInt(1f / effectMultiplier);
        public bool EnableBattleActionBeforeConjure => enableBattleActionBeforeConjure;
        public BattleAction BattleActionBeforeConjure => battleActionBeforeConjure;

        /// <summary>
        /// When the extra action is enabled, or the amount is not effect-based, the action is
        /// always castable; otherwise it is castable only when the scaled amount is positive.
        /// </summary>
        public override bool CheckConditionToBeCasted(int amount)
        {
            if (enableBattleActionBeforeConjure)
                return true;
            if (!enableBasedOnEffect)
                return true;
            return GetActivateAmount(amount) > 0;
        }

        /// <summary>
        /// The player's stacks of the effect are added to the amount, then scaled and rounded up;
        /// for example, 3 stacks, amount 2 and multiplier 0.5 give ceil(2.5) = 3, while 0 stacks
        /// and amount 0 give 0, which CheckConditionToBeCasted rejects.
        /// </summary>
        public int GetActivateAmount(int amount) 
        {
            if (!enableBasedOnEffect)
                return amount;
            return Mathf.CeilToInt((ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(activateStarBasedEffect) + amount) * effectMultiplier);
        }

        public override void CastAmount(int amount, GameObject source) 
        {
            // A plain amount cast has no target, so null is passed on.
            CastTargetAmount(null, amount, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source) 
        {
            // With VFX on, the extra action and the righteous zeroing happen inside VFXCoroutine
            // once the queue runs it; without VFX, both happen right here, before the activation
            // is queued.
            if (enableBattleActionBeforeConjure) {
                if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled()) {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, amount));
                } else {
                    // Only this path hands the real target to the omen logic; the VFX path passes
                    // null.
                    battleActionBeforeConjureOmenLogic.ActivateOmen(battleActionBeforeConjure, amount, target, source);
                    if (righteousConjuration)
                        amount = 0;
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(NonVFXCoroutine(source, amount));
                }
            } else {
                // The delayed-last-star event is raised only on the branch without an extra
                // action, and it is raised before the activation is queued.
                if (lastStarActivationWithDelay)
                    OnActivateLastStarActivationWithDelay.Raise();
                if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled()) {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, amount));
                } else {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(NonVFXCoroutine(source, amount));
                }
            }
            // Both branches only enqueue, so switching to the queue state here is what starts the
            // queued coroutine.
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        /// <summary>
        /// Cast has no amount and uses 0, so an effect-based conjure activates only ceil(stacks ×
        /// multiplier) stars' worth, and a plain one activates 0.
        /// </summary>
        public override void Cast(GameObject source) {
            if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled()) {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, 0));
            } else {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(NonVFXCoroutine(source, 0));
            }
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator VFXCoroutine(GameObject source, int amount) 
        {
            SpawnVFXOnPlayerPosition();
            if (IsVFXEnabled()) PlaySFX();
            if (enableBattleActionBeforeConjure)
                battleActionBeforeConjureOmenLogic.ActivateOmen(battleActionBeforeConjure, amount, null, source);
            // Zeroing after the omen call lets the extra action still receive the full amount.
            if (righteousConjuration)
                amount = 0;
            // The activation waits for the VFX delay, and so does the cancel check that comes
            // before it.
            yield return new WaitForSeconds(vfxDelay);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            // Yielding on the handler's Run keeps this queued action alive until the star
            // activation finishes.
            yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(source).ActivateStarAbility(GetActivateAmount(amount)));
        }

        private IEnumerator NonVFXCoroutine(GameObject source, int amount) 
        {
            // Same activation as the VFX path, with no effects and no delay.
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(source).ActivateStarAbility(GetActivateAmount(amount)));
        }
    }
}
