/*
 * This chrysalis countdown effect lowers its own stack by one on each activation and strips every
 * purifySensitive stack from the owner. When the amount passed in is 1, it also queues the
 * hatching animation in the actions queue. That coroutine tweens a stripe effect and schedules the
 * sound and visual feedback on separate delays. It then plays the skill animation once and, on
 * completion, returns to a looping idle and tweens the stripe back, before a final wait.
 * IncreaseSerenity and RemoveAllPurifySensitive are public helpers, and IncreaseSerenity casts one
 * serenity stack on the owner.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HatchingChrysalisEffect", menuName = "Data/Battle/Effects/Enemy/WitheredChrysalis Effect")]
    public class HatchingChrysalisEffect : Effect
    {
        [Header("Withered Chrysalis")]
        [SerializeField] private Astrea.BattleActions.DefaultEffectAction serenityAction;
        [SerializeField] private Effect purifySensitive;
        [SerializeField] private float delayToVFX = 0.5f;
        [SerializeField] private float delayToSFX = 0.5f;
        [SerializeField] private float delayAfterAnimation = 0.8f;

        /// <summary>
        /// The first line fills in the amount and the purify-sensitive text for one stack. The
        /// second line is the end-of-enemies'-turn phrase followed by the text for losing all
        /// purifySensitive.
        /// </summary>
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(),
                amount,
                localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(purifySensitive, 1))
                + "\n" + localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(true)
                + localizationManager.GetLocalizedLoseAllEffect(purifySensitive).LowercaseFirst();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The amount this call returns is ignored, and effectAmount still holds the value from
            // before the decrease.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetAmountAndDecreaseEffect(this, 1, true);

            // Purify-sensitive stacks are removed on every activation, not only on the last one.
            RemoveAllPurifySensitive(effectOwner);

            // Because effectAmount is the count before this activation's decrease, a value of 1
            // means the countdown has just run out.
            if (effectAmount == 1)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(LeaveCocoonAnimation(effectOwner));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }

            return effectAmount;
        }

        private IEnumerator LeaveCocoonAnimation(GameObject effectOwner)
        {
            CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = effectOwner.GetComponent<CorruptedAnimalSpriteControl>();
            // This tweens the stripe effect toward 0 over 0.4 on a linear curve, and the
            // animation's completion callback below tweens it back to 1.
            corruptedAnimalSpriteControl.TweenStripeEffect(.4f, CoroutineUtility.LinearCurve(), 0f);

            //feedback
            InvokeAlternatives.Invoke(
                ReferenceSingleton<CoroutineHandler>.Instance, delayToSFX, () =>
                {
                    PlayEffectActivationSFX();
                });


            // The sound and visual feedback are scheduled on the CoroutineHandler rather than
            // inside this coroutine, so each fires on its own delay while the animation below
            // plays.
            InvokeAlternatives.Invoke(
                ReferenceSingleton<CoroutineHandler>.Instance, delayToVFX, () =>
                {
                    SpawnVFX(GetVFXOwnerPosition(effectOwner), 10f);
                });


            // Yielding the started coroutine makes this enumerator wait for it to finish. Its
            // callback then switches to a looping idle and tweens the stripe back over 0.5.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(
                corruptedAnimalSpriteControl.PlayAnimationForcedCoroutine(
                    AnimationType.Skill, 
                    AnimationChangeType.StayInTheNewAnimationNotLooping, 
                    () =>
                    {
                        corruptedAnimalSpriteControl.PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
                        corruptedAnimalSpriteControl.TweenStripeEffect(0.5f, CoroutineUtility.LinearCurve(), 1f);
                    }
                    ));

            // This keeps the coroutine alive for delayAfterAnimation after the animation coroutine
            // returns.
            yield return new WaitForSeconds(delayAfterAnimation);
        }

        public void IncreaseSerenity(GameObject effectOwner)
        {
            serenityAction.CastTargetAmount(effectOwner, 1);
        }

        public void RemoveAllPurifySensitive(GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().RemoveEffect(purifySensitive, true);
        }
    }

}
