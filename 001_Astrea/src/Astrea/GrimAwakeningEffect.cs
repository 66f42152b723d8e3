/*
 * This turn countdown effect casts doom on its own owner when it runs out. Each activation lowers
 * the stack by one. When the amount passed in is 1, it queues a coroutine that plays the effect's
 * feedback, removes the effect, shows visual and sound feedback, and then casts the doom action on
 * the owner with doomAmount. Each wait uses its visual-effect value or its plain value depending
 * on IsVFXEnabled.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GrimAwakeningEffect", menuName = "Data/Battle/Effects/Enemy/GrimAwakening Effect")]
    public class GrimAwakeningEffect : Effect
    {
        [Header("Doom")]
        [SerializeField] private int doomAmount;
        [SerializeField] private DefaultEffectAction doomAction;
        [SerializeField] private float delayToApplyDoom;
        [SerializeField] private float delayToApplyDoomWithVFX;
        [SerializeField] private float delayToSpawnVFX;
        [SerializeField] private float delayAfterDoomVFX;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = GetLocalizedDescription();


            // The doom text is trimmed by RemoveLast and capitalized, and for Russian its first
            // letter is lowercased again.
            string doomString = localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(doomAction.Effect, doomAmount).RemoveLast().UppercaseFirst();
            if (LanguagesIndexes.IsCurrentLanguageRussian())
            {
                doomString = doomString.LowercaseFirst();
            }

            // Placeholder 0 is the doom text and placeholder 1 is the remaining turn count.
            return Smart.Format(description, doomString, amount);
        }
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // For example, an amount of 1 gives 0 remaining turns, so the doom is queued on this
            // activation, while an amount of 3 only drops the stack to 2.
            int remainingTurns = amount - 1;

            // The decrease happens on every activation, before the remaining-turns check.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(this, 1, true, false);

            if (remainingTurns == 0)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ApplyEmpower(effectOwner, doomAmount));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }

            return amount;
        }

        private IEnumerator ApplyEmpower(GameObject effectOwner, int amount)
        {
            // With visual effects off, there is no wait before the feedback starts.
            float delay = IsVFXEnabled() ? delayToSpawnVFX : 0;
            yield return new WaitForSeconds(delay);

            UnitEffects effectUser = effectOwner.GetComponent<UnitEffects>();
            effectUser.IsEffectActive(this, true, true);
            // The effect is removed before the doom lands, so the countdown is gone even though
            // this coroutine keeps running.
            effectUser.IsEffectActiveRemoveEffect(this);

            SpawnVFX(GetVFXOwnerPosition(effectOwner), 4f);
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }

            var delayToApplyEffect = IsVFXEnabled() ? delayToApplyDoomWithVFX : delayToApplyDoom;

            yield return new WaitForSeconds(delayToApplyEffect);

            //apply effect
            doomAction.CastTargetAmount(effectOwner, amount, null);

            // The final wait happens only with visual effects on, and it keeps the coroutine
            // running for delayAfterDoomVFX after the cast.
            var feedbackDelay = IsVFXEnabled() ? delayAfterDoomVFX : 0;

            yield return new WaitForSeconds(feedbackDelay);
        }
    }
}
