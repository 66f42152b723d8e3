/*
 * Applies this action's effect and then activates a star ability through the player's
 * OrionAstrarium, as one coroutine on the actions queue state. CastTargetAmount only queues the
 * coroutine and switches to that state; the effect is applied when the queue runs it.
 */
using System.Collections;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MercifulConvergenceAction", menuName = "Data/Battle/Battle Actions/Orion/MercifulConvergence Action")]
    public class MercifulConvergenceAction : StarRequirementEffectAction
    {
        [Header("Star Requirement")]
        [SerializeField] private StarAbility starAbility;
        public StarAbility StarAbility { get { return starAbility; } }

        [SerializeField] private int karmicOrbActivationAmount = 1;
        public int KarmicOrbActivationAmount { get { return karmicOrbActivationAmount; } }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ApplyEffectAndActivateStarAbility(target, amount, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        private IEnumerator ApplyEffectAndActivateStarAbility(GameObject target, int amount, GameObject source)
        {
            // Calls DefaultCast directly, skipping the Platinum Star amount modifier, the state
            // changes and the Wickeds omen reset that DefaultEffectAction.CastTargetAmount
            // performs.
            DefaultCast(target, amount, source, true, true);

            yield return InvokeAlternatives.WaitForFrames(3);

            OrionAstrarium orionAstrarium = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().OrionAstrarium;

            // Without an OrionAstrarium the effect still applies and no ability is activated; a
            // zero amount still reaches this point as well.
            if (orionAstrarium != null)
            {
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(orionAstrarium.ActivateStarAbility(karmicOrbActivationAmount, starAbility));
            }
        }
    }
}
