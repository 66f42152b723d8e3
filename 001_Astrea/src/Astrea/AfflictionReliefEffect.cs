/*
 * A battle effect that either corrupts its owner (affliction, when the affliction flag is set) or
 * purifies it (relief), by the effect amount. Applying it runs through Initialize, which calls
 * EffectIncreased to play sound and VFX and fire side hooks. It then shifts the looping VFX
 * sideways when the opposite variant is already on the same unit, so both stay visible. Activation
 * either queues a timed coroutine on the action queue state or runs at once through
 * OptionalActivateEffect. Both paths share AfflictionReliefDefaultActivation, and only relief then
 * takes one stack off itself.
 */
using DG.Tweening;
using GalreNia;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{

    [CreateAssetMenu(fileName = "AfflictionEffect", menuName = "Data/Battle/Effects/Affliction Effect")]
    public class AfflictionReliefEffect : Effect
    {
        /// <summary>
        /// One asset class serves both variants: true makes it the corrupting affliction, false the
        /// purifying relief, and nearly every method branches on this flag.
        /// </summary>
        [Header("Affliction")]
        [SerializeField] bool affliction;

        [Header("Achievement Affliction")]
        [SerializeField, ShowIf(nameof(affliction))] ThisisFineAchievementData thisisFineAchievementData;

        [Header("VFX")]
        [SerializeField] float reliefXPosition;
        [SerializeField] float afflictionXPosition;

        /// <summary>
        /// Joins an end-of-turn phrase with a receive phrase; the receive phrase is chosen by
        /// !affliction and formatted with the amount. For German the order flips: the receive
        /// phrase comes first, then the end-of-turn phrase lowercased, with each phrase's last
        /// character dropped and a period added at the end. Relief text goes into the
        /// activation-then-decrease format with a decrease of 1, which matches the single stack
        /// relief loses per activation.
        /// </summary>
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            string endOfTurnTextToReturn = localizationManager.GetLocalizedAtTheEndOfItsTurn(false);
            string effectOwnerRelief = localizationManager.GetLocalizedEffectOwnerReceiveFormatted(!affliction, amount);
            if (affliction)
            {
                if (LanguagesIndexes.IsCurrentLanguageGerman())
                {
                    return effectOwnerRelief.RemoveLast() + localizationManager.GetLocalizedSpace() + StringExtensions.LowercaseFirst(endOfTurnTextToReturn.RemoveLast()) + ".";
                }
                return endOfTurnTextToReturn + localizationManager.GetLocalizedSpace() + effectOwnerRelief;
            }
            if (LanguagesIndexes.IsCurrentLanguageGerman())
            {
                return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(effectOwnerRelief.RemoveLast(), StringExtensions.LowercaseFirst(endOfTurnTextToReturn.RemoveLast()), this, 1);
            }
            return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(endOfTurnTextToReturn, effectOwnerRelief.RemoveLast(), this, 1);
        }

        /// <summary>
        /// Runs the increase path first, so the sound, one-shot VFX and hooks also fire on the
        /// first application. When the UnitEffects query reports the opposite variant as active,
        /// this instance takes its paired offset; otherwise it is centred at local X 0.
        /// </summary>
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
            if (IsVFXEnabled())
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                if (affliction)
                {
                    if (unitEffects.IsReliefActiveSetReliefAndAfflictionActivePosition())
                    {
                        SetReliefAndAfflictionActivePosition(effectOwner);
                    }
                    else
                    {
                        SetVFXLocalXPosition(effectOwner, 0);
                    }
                }
                else
                {
                    if (unitEffects.IsAfflictionActiveSetReliefAndAfflictionActivePosition())
                    {
                        SetReliefAndAfflictionActivePosition(effectOwner);
                    }
                    else
                    {
                        SetVFXLocalXPosition(effectOwner, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Picks afflictionXPosition or reliefXPosition according to the flag; Initialize calls it
        /// when the other variant is already active.
        /// </summary>
        public void SetReliefAndAfflictionActivePosition(GameObject effectOwner)
        {
            if (affliction)
            {
                SetVFXLocalXPosition(effectOwner, afflictionXPosition);
            }
            else
            {
                SetVFXLocalXPosition(effectOwner, reliefXPosition);
            }
        }

        /// <summary>
        /// Moves only the first child of the VFX instance that the VFX handler holds for this owner
        /// and effect, so the root stays where the handler placed it; does nothing when no instance
        /// is found.
        /// </summary>
        public void SetVFXLocalXPosition(GameObject effectOwner, float xPosition)
        {
            VFXHolder vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHolders(effectOwner, this);
            if (vfxHolder != null)
            {
                Transform vfxTransformToSet = vfxHolder.VFXInstance.transform.GetFirstChild();
                if (affliction)
                {
                    vfxTransformToSet.transform.SetLocalX(xPosition);
                }
                else
                {
                    vfxTransformToSet.transform.SetLocalX(xPosition);
                }
            }
        }

        /// <summary>
        /// Runs on every application and increase. It restarts the VFX, then an affliction triggers
        /// the player's soul stigma check and unlocks the achievement. A relief on a unit that
        /// carries CompanionCorruptionStats activates the goddess cartouche omen instead.
        /// </summary>
        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            SpawnActivationAndApplyVFX(effectOwner);
            if (affliction)
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsSoulStigmaEffectActiveWithActivation();
                thisisFineAchievementData.Unlock();
            }
            else
            {
                if (effectOwner.GetComponent<CompanionCorruptionStats>())
                {
                    ReferenceSingleton<SothisOmensHandler>.Instance.ActivateGoddessCartoucheOmen();
                }
            }
        }

        /// <summary>
        /// Deferred path: enqueues the coroutine and switches the game state to the action queue so
        /// it plays in turn. It returns the amount unchanged, because relief loses its stack inside
        /// the coroutine, not through the return value.
        /// </summary>
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(AfflictionReliefCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        /// <summary>
        /// Immediate path with the same outcome as the coroutine, just without the waits.
        /// </summary>
        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            AfflictionReliefDefaultActivation(effectAmount, effectOwner, unitEffects);
            if (!affliction)
            {
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true);
            }
            return effectAmount;
        }

        /// <summary>
        /// Timing: a 0.3 s lead-in, then the corrupt or purify; relief waits a further 0.5 s before
        /// losing its stack, and a final 0.5 s holds the queue while the visuals finish.
        /// </summary>
        private System.Collections.IEnumerator AfflictionReliefCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.3f);
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            AfflictionReliefDefaultActivation(effectAmount, effectOwner, unitEffects);
            if (!affliction)
            {
                yield return new WaitForSeconds(0.5f);
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true);
            }
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Example: an affliction of 3 on a corrupted animal while the ethereal plume omen is
        /// active corrupts by 6; a relief of 3 purifies by exactly 3.
        /// </summary>
        private void AfflictionReliefDefaultActivation(int effectAmount, GameObject effectOwner, UnitEffects unitEffects)
        {
            unitEffects.IsEffectActive(this);

            CorruptionStats corruptionStats = effectOwner.GetComponent<CorruptionStats>();
            SpawnActivationAndApplyVFX(effectOwner);
            if (affliction)
            {
                // Because && short-circuits, the omen is only queried for corrupted animals. The
                // doubling changes only the local parameter, so the amount the callers return
                // stays the original.
                if (corruptionStats is CorruptedAnimalCorruptionStats && ReferenceSingleton<SothisOmensHandler>.Instance.ActivateEtherealPlumeOmenActiveOmen())
                {
                    effectAmount *= 2;
                }
                corruptionStats.Corrupt(effectAmount, null, CorruptionPurifyModifierEnum.AFFLICTIONRELIEF);
            }
            else
            {
                corruptionStats.Purify(effectAmount, null, CorruptionPurifyModifierEnum.AFFLICTIONRELIEF);
            }
        }

        /// <summary>
        /// Plays the activation sound and the one-shot second VFX at the owner, then rewinds and
        /// replays the tween on the persistent VFX instance so each activation restarts its
        /// animation from the beginning.
        /// </summary>
        private void SpawnActivationAndApplyVFX(GameObject effectOwner)
        {
            PlayEffectActivationSFX();
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner));
            if (IsVFXEnabled())
            {
                VFXHolder vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHolders(effectOwner, this);
                if (vfxHolder != null)
                {
                    GameObject vfxInstance = vfxHolder.VFXInstance;
                    vfxInstance.GetComponentInChildren<DOTweenAnimation>().DORewind();
                    vfxInstance.GetComponentInChildren<DOTweenAnimation>().DOPlay();
                }
            }
        }

        /// <summary>
        /// Before the base removal, asks the unit to reset the opposite variant's position, so a
        /// relief or affliction that stays behind goes back to its centred spot.
        /// </summary>
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if (IsVFXEnabled())
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                if (affliction)
                {
                    unitEffects.IsReliefActiveResetPosition();
                }
                else
                {
                    unitEffects.IsAfflictionActiveResetPosition();
                }
            }
            base.RemoveEffect(effectAmount, effectOwner);
        }
    }
}
