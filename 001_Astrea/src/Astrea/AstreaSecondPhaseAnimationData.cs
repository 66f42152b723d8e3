/*
 * Supplies Astrea's second-phase attack and over-corruption animations. It chooses between a
 * solstice and an equinox variant according to singularityGoddessEffect.StateOne. The attack hook
 * also starts the enemy attack sound, and both hooks spawn a matching VFX at the sprite's position
 * when VFX are enabled.
 */
namespace Astrea
{
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AstreaSecondPhaseAnimationData", menuName = "Data/Animation/AstreaSecondPhaseAnimationData")]
    public class AstreaSecondPhaseAnimationData : CustomAnimationData
    {
        [SerializeField] SingularityGoddessEffect singularityGoddessEffect = default;

        [Header("VFX")]
        [SerializeField] GameObject solsticeAstreaActivationVFX = default;
        [SerializeField] GameObject equinoxAstreaActivationVFX = default;
        [SerializeField] GameObject solsticeAstreaOverCorruptionVFX = default;
        [SerializeField] GameObject equinoxAstreaOverCorruptionVFX = default;

        /// <summary>
        /// The sound comes first. With EnableEnemyAttackDelay it is scheduled EnemyAttackDelay
        /// seconds later on the CoroutineHandler; otherwise it plays now, and a missing
        /// enemySFXData just skips it. Then StateOne picks the solstice VFX with Attack, and any
        /// other state picks the equinox VFX with Attack1.
        /// </summary>
        public override AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (enemySFXData)
            {
                if (enemySFXData.EnableEnemyAttackDelay)
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(enemySFXData.EnemyAttackDelay, () => { enemySFXData.PlayEnemyAttackSFX(); });
                }
                else
                {
                    enemySFXData.PlayEnemyAttackSFX();
                }
            }

            if (singularityGoddessEffect.StateOne)
            {
                SpawnVFX(solsticeAstreaActivationVFX, spriteControl.transform.position);

                return AnimationType.Attack;
            }
            else
            {
                SpawnVFX(equinoxAstreaActivationVFX, spriteControl.transform.position);

                return AnimationType.Attack1;
            }
        }

        /// <summary>
        /// IsVFXEnabled is checked on every call, so a change to the setting applies to the next
        /// spawn. Each spawn passes storeDelay 5.0 to GetVFX.
        /// </summary>
        void SpawnVFX(GameObject vfxPrefab, Vector3 position)
        {
            if (VFXHandler.Instance.IsVFXEnabled())
            {
                SpawnVFX();
            }

            void SpawnVFX()
            {
                VFXHandler.Instance.GetVFX(vfxPrefab, position, storeDelay: 5.0f);
            }
        }

        /// <summary>
        /// Uses the same StateOne split but plays no sound: solstice gives Attack2 and equinox
        /// gives Attack3.
        /// </summary>
        public override AnimationType GetCustomOvercorruptAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (singularityGoddessEffect.StateOne)
            {
                SpawnVFX(solsticeAstreaOverCorruptionVFX, spriteControl.transform.position);

                return AnimationType.Attack2;
            }
            else
            {
                SpawnVFX(equinoxAstreaOverCorruptionVFX, spriteControl.transform.position);

                return AnimationType.Attack3;
            }
        }
    }
}
