/*
 * Defines a battle effect that casts a configured effect action on its owner with the current
 * amount. When VFX are enabled, the cast goes through a queued coroutine that first plays SFX and
 * VFX; otherwise it happens at once. Both paths end in ApplyEffect. The description uses an
 * end-of-your-turn wording for the hammerhead variant and an end-of-its-turn,
 * owner-receives-effect wording otherwise.
 */
using Astrea;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AgonyHammerheadWillEffect", menuName = "Data/Battle/Effects/AgonyHammerheadWill Effect")]
    public class AgonyHammerheadWillEffect : Effect
    {
        [SerializeField] private BattleActions.DefaultEffectAction effectAction;
        [SerializeField] private float delayToApplyDoom;
        /// <summary>
        /// Chooses the description wording: true builds it from the action's own description, false
        /// from the action's effect as something the owner receives.
        /// </summary>
        [SerializeField] private bool hammerheadEffect;

        protected override string GetLocalizedDescription()
        {
            return "";
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // The amount argument is ignored here and -1 is passed on instead.
            return GetHammerheadAgonyDescription(-1);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return GetHammerheadAgonyDescription(amount);
        }

        string GetHammerheadAgonyDescription(int amount)
        {
            string atTheEnd = "";
            string effectDescription = "";
            if (hammerheadEffect)
            {
                atTheEnd = localizationManager.GetLocalizedAtTheEndOfYourTurn();
                effectDescription =
                    effectAction.GetActionDescription(amount).LowercaseFirst();
            }
            else
            {
                atTheEnd = localizationManager.GetLocalizedAtTheEndOfItsTurn();
                effectDescription = localizationManager.GetLocalizedEffectOwnerReceiveEffectFormatted(effectAction.Effect,
                    amount);
            }

            // The turn-timing phrase and the effect text are joined with no separator.
            return atTheEnd + effectDescription;
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            if (IsVFXEnabled())
            {
                // With VFX the cast is deferred into the actions queue, and the manager is
                // switched to that state so the queue runs; the amount is returned unchanged on
                // both paths.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState
                    .EnqueueAction(ApplyEffectCoroutine(amount, effectOwner));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                ApplyEffect(effectOwner, amount);
            }

            return amount;
        }

        System.Collections.IEnumerator ApplyEffectCoroutine(int amount, GameObject effectOwner)
        {
            // Defeat is checked only once, at the start, before any of the waits.
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                // Waits a quarter of delayToApplyDoom before the visuals and the full delay after
                // them: with 0.8 that is 0.2 s, then 0.8 s, so 1.0 s in total.
                yield return new WaitForSeconds(delayToApplyDoom / 4f);
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);

                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 4f);
                yield return new WaitForSeconds(delayToApplyDoom);

                ApplyEffect(effectOwner, amount);
            }
        }

        void ApplyEffect(GameObject effectOwner, int amount)
        {
            effectAction.CastTargetAmount(effectOwner, amount);
        }
    }
}
