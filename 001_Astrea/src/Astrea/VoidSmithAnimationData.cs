/*
 * Plays the Void Smith's attack sound and lets the aphotic instinct effect choose its attack
 * animation.
 */
namespace Astrea
{
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "VoidSmithAnimationData", menuName = "Data/Animation/VoidSmithAnimationData")]
    public class VoidSmithAnimationData : CustomAnimationData
    {
        [SerializeField] AphoticInstinctEffect aphoticInstinctEffect = default;

        /// <summary>
        /// The sound is delayed by EnemyAttackDelay when enabled. The animation type comes from
        /// aphoticInstinctEffect, given the unit's UnitEffects and the key "Attack".
        /// </summary>
        public override AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (enemySFXData.EnableEnemyAttackDelay)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Invoke(enemySFXData.EnemyAttackDelay, () => { enemySFXData.PlayEnemyAttackSFX(); });
            }
            else
            {
                enemySFXData.PlayEnemyAttackSFX();
            }

            return aphoticInstinctEffect.GetAnimationType(spriteControl.GetComponent<UnitEffects>(), "Attack");
        }
    }
}
