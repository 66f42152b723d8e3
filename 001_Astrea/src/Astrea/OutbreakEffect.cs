/*
 * Implements an outbreak that watches its owner's corruption against half and two thirds of the
 * maximum. At or below half, an activation queues ApplyEmpower, which shows the outbreak visuals,
 * casts the doom action on the owner and removes the effect. Between half and two thirds, the
 * activation only blinks. The VFX instance is parked in VFXHandler under the owner and this
 * effect, from its spawn until a later lookup. In battle, the description shows the live
 * half-maximum threshold.
 */
using System.Collections;
using GalreNia;
using GalreNia.Events;
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OutbreakEffect", menuName = "Data/Battle/Effects/Enemy/Outbreak Effect")]
    public class OutbreakEffect : Effect
    {
        [Header("Outbreak Effect")] [SerializeField]
        private BattleActions.DefaultEffectAction doomAction;

        [SerializeField] private float delayToDoom;
        /// <summary>
        /// When this effect is active on the owner at doom time, the outbreak VFX is taken out of
        /// VFXHandler, stopped and pooled.
        /// </summary>
        [SerializeField] private Effect protectionEffect;

        [Header("Screen Shake")] [SerializeField]
        private FloatFloatEvent OnScreenShake;

        [SerializeField] private float screenShakeDuration;
        [SerializeField] private float screenShakePower;

        [Header("Enemy Shake")] [SerializeField]
        private float enemyShakeDuration;

        [SerializeField] private float enemyShakePower;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount,
            GameObject effectOwner)
        {
            // Strips the amount placeholder in its spaced and full-width-parenthesis forms, then
            // renumbers {1} to {0} so the owner-receives-effect text fills the only remaining
            // slot.
            localizedDescription = localizedDescription.Replace(" ({0}) ", "").Replace(" ({0})", "").Replace("（{0}）", "");
            localizedDescription = localizedDescription.Replace("{1}", "{0}");

            localizedDescription = Smart.Format(localizedDescription,
                localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(doomAction.Effect, amount));

            return localizedDescription;
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // Stays 0 outside battle, with no owner, or when the owner has no CorruptionStats, so
            // previews show 0 for the threshold.
            int effectOwnerHalfMaxCorruption = 0;
            if (effectOwner != null && GameScenesUtils.IsBattleScene() && effectOwner.GetComponent<CorruptionStats>())
            {
                CorruptionStats corruptionStats = effectOwner.GetComponent<CorruptionStats>();
                effectOwnerHalfMaxCorruption = GetEffectOwnerHalfMaxCorruption(corruptionStats);
            }

            return Smart.Format(GetLocalizedDescription(), effectOwnerHalfMaxCorruption,
                localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(doomAction.Effect, amount));
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            CorruptionStats corruptionStats = effectOwner.GetComponent<CorruptionStats>();
            // Example with MaxCorruption 9: half is floor(4.5) = 4 and two thirds is floor(6.0) =
            // 6. Corruption 4 queues the empower, 5 or 6 blinks, and 7 does nothing; the amount is
            // returned unchanged.
            if (corruptionStats.CurrentCorruption <= GetEffectOwnerHalfMaxCorruption(corruptionStats))
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState
                    .EnqueueAction(ApplyEmpower(effectOwner, amount));

                ReferenceSingleton<GameStateManager>.Instance
                    .SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
            else if (corruptionStats.CurrentCorruption <= Mathf.FloorToInt((corruptionStats.MaxCorruption / 3f) * 2f))
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            return amount;
        }

        private int GetEffectOwnerHalfMaxCorruption(CorruptionStats corruptionStats)
        {
            return Mathf.FloorToInt(corruptionStats.MaxCorruption / 2f);
        }

        private IEnumerator ApplyEmpower(GameObject effectOwner, int amount)
        {
            var unitEffects = effectOwner.GetComponent<UnitEffects>();
            // Activity and defeat are checked again because the coroutine runs later from the
            // queue; the 0.2 s wait comes before the defeat check.
            if (unitEffects.IsEffectActive(this))
            {
                yield return new WaitForSeconds(0.2f);
                if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
                {
                    unitEffects.IsEffectActive(this, true);
                    if (IsVFXEnabled())
                    {
                        PlayEffectActivationSFX();
                        var outbreakVfx = GetVFX(GetVFXOwnerPosition(effectOwner));
                        // Registered so the protection check below can find the VFX by owner and
                        // this effect.
                        ReferenceSingleton<VFXHandler>.Instance.AddToVFXHolders(new VFXHolder(effectOwner, this, outbreakVfx));
                        outbreakVfx.GetComponent<ParticleEmissionController>().SetActive(true);
                        OnScreenShake.Raise(screenShakePower, screenShakeDuration);
                        CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, effectOwner.GetComponent<SpriteControl>().SkeletonTransform, enemyShakeDuration, enemyShakePower);
                        yield return new WaitForSeconds(delayToDoom);
                    }
                    else
                    {
                        // Keeps a pause on the path with VFX disabled.
                        yield return new WaitForSeconds(0.4f);
                    }

                    if (unitEffects.IsEffectActive(protectionEffect))
                    {
                        var vFXHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
                        if (vFXHolder != null)
                        {
                            var vFXInstance = vFXHolder.VFXInstance;
                            vFXInstance.GetComponent<ParticleEmissionController>().SetActive(false);
                            ReferenceSingleton<PoolHandler>.Instance.StoreObject(vFXInstance, 2f);
                        }
                    }

                    // Doom is cast whether or not a VFX holder was found, and the effect is
                    // removed afterwards.
                    doomAction.CastTargetAmount(effectOwner, amount);

                    unitEffects.RemoveEffect(this);
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
    }
}
