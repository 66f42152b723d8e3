/*
 * Runs a reality disruption on its owner. The owner switches to a looping skill idle animation, a
 * VFX starts after a delay, and a random lightning action is cast with the same delay. When the
 * lightning action's completion callback runs, the VFX is stopped and pooled, the owner returns to
 * idle, and realityDisruptionIncreaseAmount is added to the effect.
 */
using GalreNia;
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "RealityDisruptionEffect", menuName = "Data/Battle/Effects/Enemy/RealityDisruption Effect")]
    public class RealityDisruptionEffect : Effect
    {
        [Header("Unstable Cloud Effect")]
        [SerializeField]
        private BattleActions.RandomAllTargetsLightningAction randomCorruptedLightningAction;

        [SerializeField]
        private float delayToStartCorruptedLightningAction;

        [SerializeField]
        private int realityDisruptionIncreaseAmount;

        [Header("Description")]
        [SerializeField]
        private BattleActions.BattleAction meteorRainAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE shows a localized X; the third slot is the then-increase phrase built with
            // 1.
            string amountStr = amount.ToString();
            if (amount == EffectsValues.NO_VALUE)
            {
                amountStr = localizationManager.GetLocalizedX();
            }

            return Smart.Format(GetLocalizedDescription(),
                localizationManager.GetLocalizedAtTheStartOfEnemiesTurn(false),
                amountStr,
                localizationManager.GetLocalizedThenIncreaseEffect(this, 1)) + AppendedDescription();
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            var spriteControl = effectOwner.GetComponent<SpriteControl>();
            spriteControl.PlayAnimation(AnimationType.SkillIdle, AnimationChangeType.StayInTheNewAnimationLooping);
            // Shared by both callbacks. It stays null if VFX were off when the delayed spawn ran,
            // or if that spawn has not run yet, hence the null check below.
            GameObject vfx = null;
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToStartCorruptedLightningAction, () =>
            {
                if (IsVFXEnabled())
                {
                    vfx = GetVFX(GetVFXOwnerPosition(effectOwner));
                    vfx.GetComponent<ParticleEmissionController>().SetActive(true);
                }
            });

            randomCorruptedLightningAction.CastAmountWithActionAndDelayToStart(amount, effectOwner, delayToStartCorruptedLightningAction, null, () =>
            {
                if (IsVFXEnabled() && vfx != null)
                {
                    vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 3f);
                }

                spriteControl.PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
                var unitEffects = effectOwner.GetComponent<UnitEffects>();
                // Stacks are added only once the lightning action has finished.
                unitEffects.AddEffect(this, realityDisruptionIncreaseAmount);
            });

            // Returned unchanged; any growth comes only from the AddEffect call in the callback.
            return amount;
        }
    }
}
