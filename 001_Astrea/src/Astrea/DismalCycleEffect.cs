/*
 * Enemy effect that moves the owner's astrarium orbs by its stack on each activation. When
 * conjureStartTurn is set, it also conjures once through OptionalActivateEffect. The description
 * gains a start-of-turn conjure line only in that case.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DismalCycleEffect", menuName = "Data/Battle/Effects/Enemy/DismalCycle Effect")]
    public class DismalCycleEffect : Effect
    {
        [Header("Conjure Start of Turn")]
        [SerializeField] private bool conjureStartTurn;
        /// <summary>
        /// Shown and used only when conjureStartTurn is set.
        /// </summary>
        [ShowIf("conjureStartTurn"), SerializeField] private ConjureAction corruptedConjureAction;

        [Header("Description")]
        [SerializeField] private MoveOrbsAction corruptedRevolutionAction;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            if (conjureStartTurn)
            {
                return Smart.Format(localizationManager.GetLocalizedAtTheStartOfEnemiesTurn(true), corruptedConjureAction.GetActionDescription(1))
                    + "\n"
                    + Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(), corruptedRevolutionAction.GetActionDescription(amount));
            }
            else
            {
                return Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(), corruptedRevolutionAction.GetActionDescription(amount));
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The orb move is queued with the stack as its amount, so a stack of 2 moves the orbs
            // by 2.
            gameStateManager.ActionsQueueState.EnqueueAction(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(effectOwner).MoveOrbsCoroutine(effectAmount));

            // SetState to the actions queue is skipped while in NoInteractionState.
            // SetActionsQueueState below is called in either case.
            if (gameStateManager.CurrentState != gameStateManager.NoInteractionState)
            {
                gameStateManager.SetState(gameStateManager.ActionsQueueState);
            }

            gameStateManager.SetActionsQueueState();

            return effectAmount;
        }

        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Flags the effect and conjures a single time, whatever the stack. With
            // conjureStartTurn off, nothing happens.
            if (conjureStartTurn)
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
                corruptedConjureAction.CastAmount(1, effectOwner);
                return effectAmount;
            }
            else
            {
                return effectAmount;
            }
        }
    }
}
