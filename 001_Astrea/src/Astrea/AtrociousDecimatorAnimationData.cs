/*
 * Chooses the Atrocious Decimator's attack animation from whether the hatching chrysalis effect is
 * active. After its vanish animation, it forces a non-looping Skill1 and sets a configured mix
 * duration.
 */
namespace Astrea
{
    using FMODUnity;
    using GalreNia;
    using DesignPattern;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AtrociousDecimatorAnimationData", menuName = "Data/Animation/AtrociousDecimatorAnimationData")]
    public class AtrociousDecimatorAnimationData : CustomAnimationData
    {
        [Header("References")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals = default;
        [SerializeField] HatchingChrysalisEffect hatchingChrysalisEffect = default;
        [SerializeField] EventReference cocoonAttack = default;

        [Header("After Vanish Animation")]
        [SerializeField] float afterVanishAnimationMixDuration = 1.0f;

        /// <summary>
        /// Only the first entry of activeCorruptedAnimals is checked, so the list is expected to be
        /// non-empty and that unit to carry UnitEffects. If the effect is active, it plays
        /// cocoonAttack and returns Attack1. Otherwise it plays the regular attack sound, delayed
        /// when enabled, and returns Attack.
        /// </summary>
        public override AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (currentCorruptedAnimals.activeCorruptedAnimals.First().GetComponent<UnitEffects>().IsEffectActive(hatchingChrysalisEffect, false))
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cocoonAttack);

                return AnimationType.Attack1;
            }
            else
            {
                if (enemySFXData.EnableEnemyAttackDelay)
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(enemySFXData.EnemyAttackDelay, () => { enemySFXData.PlayEnemyAttackSFX(); });
                }
                else
                {
                    enemySFXData.PlayEnemyAttackSFX();
                }
                return AnimationType.Attack;
            }
        }

        /// <summary>
        /// The mix duration is set right after the forced play call, using
        /// afterVanishAnimationMixDuration, which defaults to 1.0.
        /// </summary>
        public override void AfterVanishAnimationLogic(SpriteControl spriteControl)
        {
            spriteControl.PlayAnimationForcedCoroutine(ReferenceSingleton<CoroutineHandler>.Instance, AnimationType.Skill1, AnimationChangeType.StayInTheNewAnimationNotLooping);
            spriteControl.SetMixDuration(afterVanishAnimationMixDuration);
        }
    }
}
