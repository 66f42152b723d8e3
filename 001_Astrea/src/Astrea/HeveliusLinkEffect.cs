/*
 * Sits on a companion and mirrors its amount onto the player as a paired effect, with one looping
 * visual per companion. Initialize adds the paired effect to the player and lets the
 * link-duplicate omen act. It spawns the visual only when none is already registered for that
 * companion. Increases add the plain amount or, when stackable, bring the player's paired amount
 * up to the sum held by all active companions. Removal retires the visual once the companion has
 * no links left, then removes or decreases the player's paired effect.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusLinkEffect", menuName = "Data/Battle/Effects/Hevelius/HeveliusLink Effect")]
    public class HeveliusLinkEffect : Effect
    {
        private const string linkWhileSentinelActiveID = "LinkWhileSentinelActive";

        [Header("Possible Effects")]
        [SerializeField] private HeveliusHeveliusLinkEffect effect;
        [SerializeField] private GameObjectReference playerGameObjectReference;
        /// <summary>
        /// When set, increases sync the player's paired amount to the total across all active
        /// companions instead of using the incoming amount.
        /// </summary>
        [SerializeField] private bool stackableEffects;
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Corruption Increase")]
        [SerializeField] private bool increaseCorruptionReceived;
        [SerializeField, ShowIf("increaseCorruptionReceived")]
        private Effect tormentEffect;
        [SerializeField, ShowIf("increaseCorruptionReceived")] private bool enableIncreaseCorruptionReceivedFixedAmount;
        [SerializeField, ShowIf("enableIncreaseCorruptionReceivedFixedAmount")] private int increaseCorruptionReceivedFixedAmount;
        /// <summary>
        /// When true, Initialize and RemoveEffect pass false for the feedback flag; EffectIncreased
        /// passes true regardless.
        /// </summary>
        [NonSerialized] public bool NoFeeback;

        public bool IncreaseCorruptionReceived { get => increaseCorruptionReceived; }
        public bool EnableIncreaseCorruptionReceivedFixedAmount { get => enableIncreaseCorruptionReceivedFixedAmount;}
        public int IncreaseCorruptionReceivedFixedAmount { get => increaseCorruptionReceivedFixedAmount;}

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedWhileThisSentinelIsActive = GetWhileThisSentinelIsActiveDescription();

            // NO_VALUE shows a generic X in place of a number, while any real amount is formatted
            // in together with the wrapped effect's name.
            if (amount == EffectsValues.NO_VALUE)
            {
                localizedWhileThisSentinelIsActive = GetEffectDescriptionWithAmountReplacedWithX(localizedWhileThisSentinelIsActive, GetNumberToReplaceWithX(), effect.HeveliusLinkEffect.GetEffectName());
            }
            else
            {
                localizedWhileThisSentinelIsActive = UnityEngine.Localization.SmartFormat.Smart.Format(localizedWhileThisSentinelIsActive, amount, effect.HeveliusLinkEffect.GetEffectName());
            }

            return localizedWhileThisSentinelIsActive + GetIncreaseCorruptionReceivedDescription(amount) +
                AppendedDescription();
        }

        protected string GetWhileThisSentinelIsActiveDescription()
        {
            return localizationManager.GetLocalizedString(linkWhileSentinelActiveID);
        }

        protected string GetIncreaseCorruptionReceivedDescription(int amount)
        {
            if (increaseCorruptionReceived)
            {
                // Example: with the fixed amount enabled at 3 and amount 5, torment is described
                // with 3; with it disabled, the description uses 5.
                int amountToApply = enableIncreaseCorruptionReceivedFixedAmount ? increaseCorruptionReceivedFixedAmount : amount;
                return "\n" + tormentEffect.GetEffectDescription(amountToApply);
            }

            return "";
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            playerGameObjectReference.value.GetComponent<UnitEffects>().AddEffect(effect, effectAmount, !NoFeeback, true);
            CheckLinkDuplicateOmen(effectAmount, effectOwner, source);

            List<VFXHolder> vfxHolders = ReferenceSingleton<VFXHandler>.Instance.GetVFXHolders();
            for (int i = 0; i < vfxHolders.Count; i++)
            {
                VFXHolder vfxHolder = vfxHolders[i];
                // An existing visual for this companion ends the method early; the paired effect
                // and omen above have already been applied.
                if (vfxHolder.VFXOwner == effectOwner && vfxHolder.effectVFX is HeveliusLinkEffect)
                {
                    return;
                }
            }

            if (IsVFXEnabled())
            {
                GameObject heveliusLinkVfx = GetVFX(GetVFXOwnerPosition(effectOwner), 0);
                ReferenceSingleton<VFXHandler>.Instance.AddToVFXHolders(new VFXHolder(effectOwner, this, heveliusLinkVfx));
                heveliusLinkVfx.GetComponent<ParticleEmissionController>().SetActive(true);
                // Positioning index 0 rotates the visual's first child to -170 degrees, and any
                // other index rotates it to 10.
                int rotationZ = effectOwner.GetComponent<CompanionInitializer>().PositioningIndex == 0 ? -170 : 10;
                heveliusLinkVfx.transform.GetFirstChild().SetLocalEulerAnglesZ(rotationZ);
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            int amountToIncrease = effectAmount;
            if (stackableEffects)
            {
                amountToIncrease = 0;
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    amountToIncrease += currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(this, false);
                }
            }

            UnitEffects playerEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();
            // Only the difference is added. Example: stackable, with companions holding 2 and 3
            // and the player at 4, so 5 - 4 adds 1. Not stackable, an amount of 6 with the player
            // at 4 adds 2.
            int amountToApply = amountToIncrease - playerEffects.IsEffectActiveGetAmount(effect, false);
            playerEffects.AddEffect(effect, amountToApply, true);
            // The omen gets the applied difference, not the full amount.
            CheckLinkDuplicateOmen(amountToApply, effectOwner, source);
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            Debug.Log("HEVELIUS LINK: " + effect.name + " " + effectAmount);
            // The visual is kept while the companion still has any link active.
            if (effectOwner.GetComponent<CompanionEffects>().IsLinksActiveGetAmount() == 0) {
                VFXHolder vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
                if (vfxHolder != null)
                {
                    GameObject vfx = vfxHolder.VFXInstance;
                    vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 4);
                }
            }

            // With the value hidden, the player's paired effect stays until no active companion
            // holds this link, then is removed outright. Otherwise it is decreased by the removed
            // amount.
            if (HideEffectValue)
            {
                Debug.Log("HEVELIUS LINK HIDE EFFECT VALUE: " + effect.name + " " + effectAmount);
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    if (currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().IsEffectActive(this, true, true))
                    {
                        return;
                    }
                }
                playerGameObjectReference.value.GetComponent<UnitEffects>().RemoveEffect(effect, true);
            }
            else
            {
                playerGameObjectReference.value.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount, !NoFeeback);
            }
        }

        private void CheckLinkDuplicateOmen(int effectAmount, GameObject effectOwner, GameObject source)
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.ActivateLinkDuplicateAction(this, effectAmount, effectOwner, source);
        }
    }
}
