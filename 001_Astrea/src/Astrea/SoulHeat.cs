/*
 * Tracks a heat counter for the Sothis character on a ScriptableObject and passes every change on
 * to dependent effects, a HUD event and sound cues. Callers change the value through
 * ModifySoulHeat or ResetSoulHeat, and both do nothing unless the current run character's name is
 * Sothis. When the value actually changes, ActivateOnSoulHeatHitValueEffects runs first, then the
 * HUD event is raised so listeners read the new SoulHeatCounter. The counter is runtime state and
 * is not saved into the asset.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using GalreNia.Events;
using FMODUnity;

namespace Astrea
{
    // Creates a Soul Heat Scriptable Object
    [CreateAssetMenu(fileName = "Soul Heat", menuName = "Data/Battle/Effects/Sothis/Soul Heat")]
    public class SoulHeat : ScriptableObject  
    {
        /// <summary>
        /// Upper bound for the counter. ModifySoulHeat lets the value go past it only when the
        /// sundial omen check returns true, and the HUD divides by it to blend colours.
        /// </summary>
        const int maxSoulHeat = 10;

        // Scriptable Object Reference to effects that rely on Soul Heat
        [Header("On Soul Heat Hit Value Effects")]
        [SerializeField] private OnSoulHeatHitValueEffects[] onSoulHitValueEffects;
        [Header("Soul Heat Events")]
        [SerializeField] private VoidEvent OnUpdateSoulHeatHUD;
        [Header("Achievement")]
        [SerializeField] private AchievementData blazingPrinceAchievementData;
        [Header("SFX")]
        [SerializeField] private EventReference soulHeatZeroSFX;
        [SerializeField] private EventReference soulHeatTenSFX;
        /// <summary>
        /// NonSerialized keeps these runtime values out of the saved asset; ShowNonSerializedField
        /// only displays them in the Inspector.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] private int soulHeatCounter;
        [NonSerialized, ShowNonSerializedField] public bool innerWarmthEffectActive;
        /// <summary>
        /// One-shot skip flag: the next ModifySoulHeat call made while Sothis is current ignores
        /// its amount and clears the flag. Calls that return early for another character leave it
        /// set.
        /// </summary>
        [NonSerialized] public bool CancelNextSoulHeatModification;

        public int MaxSoulHeat => maxSoulHeat;
        public int SoulHeatCounter => soulHeatCounter;

        bool IsSothisCurrentCharacter()
        {
            // Soul Heat system is only used for Sothis so control that is the character being played
            var character = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName;

            return character == "Sothis";
        }

        ///<summary>Increase the soul heat by the given sum. Negative values decrease the heat.</summary>
         public void ModifySoulHeat(int amount)
        {
            if (!IsSothisCurrentCharacter())
            {
                return;
            }

            if (!CancelNextSoulHeatModification)
            {
                // Snapshot used to skip effects, HUD refresh and sound when clamping leaves the
                // value unchanged.
                int previousSoulHeatCounter = soulHeatCounter;
                soulHeatCounter += amount;

                // Example: 8 plus 5 gives 13, which stays 13 only if the omen check returns true;
                // otherwise it is clamped to 10. Going down, 2 minus 5 gives -3, which the lower
                // branch clamps to 0.
                if (soulHeatCounter > maxSoulHeat)
                {
                    if (!ReferenceSingleton<SothisOmensHandler>.Instance.IsFervorousSundialOmenActiveActivateAction())
                    {
                        soulHeatCounter = Mathf.Clamp(soulHeatCounter, 0, maxSoulHeat);
                    }
                }
                else
                {
                    soulHeatCounter = Mathf.Clamp(soulHeatCounter, 0, maxSoulHeat);
                }

                if (previousSoulHeatCounter != soulHeatCounter) // Don't trigger unnecessary stuff
                {
                    // Activate effects in Player that rely on Soul Heat
                    ActivateOnSoulHeatHitValueEffects();

                    // Update VFX in HUD
                    OnUpdateSoulHeatHUD.Raise();

                    // Play SFX when Soul Heat Max Value is hit
                    if (soulHeatCounter == maxSoulHeat)
                    {
                        // Played only when the new value equals the maximum exactly, so an
                        // unclamped jump past 10 does not play it.
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(soulHeatTenSFX);
                    }
                }

                // Achievement
                if (soulHeatCounter > maxSoulHeat && soulHeatCounter >= blazingPrinceAchievementData.AchievementVariableAmount)
                {
                    blazingPrinceAchievementData.Unlock(true);
                }
            }

            // Cleared whether or not this call was the cancelled one, so the flag never skips more
            // than one modification.
            CancelNextSoulHeatModification = false;
        }

        /// <summary>
        /// Passes the current counter to the omen handler first. Then, on each change, it checks
        /// every listed effect and calls OnSoulHeatHitValue on those the player's PlayerEffects
        /// reports as active, skipping the inactive ones.
        /// </summary>
        void ActivateOnSoulHeatHitValueEffects()
        {
            // Include SothisOmensHandler.BoneKhopeshOmen()
            ReferenceSingleton<SothisOmensHandler>.Instance.ActivateBoneKhopeshOmen(soulHeatCounter);

            // Update VFX Effects
            var sothis = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            for (int i = 0; i < onSoulHitValueEffects.Length; i++)
            {
                if (sothis.IsEffectActive(onSoulHitValueEffects[i], false, true))
                {
                    // Call which ever effect is active
                    onSoulHitValueEffects[i].OnSoulHeatHitValue(sothis);
                }
            }
        }

        /// <summary>
        /// Sets the counter to zero unless inner warmth was active before the optional decrease.
        /// The active state is read first, so a warmth that the decrease uses up still blocks this
        /// reset. A counter already at zero skips effects, the HUD update and sound. Button also
        /// shows the method in the Inspector.
        /// </summary>
        [Button]
        public void ResetSoulHeat(bool decreaseInnerWarmth = false, bool noSFXResetSoulHeat = false)
        {
            if (!IsSothisCurrentCharacter())
            {
                return;
            }

            var sothis = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            var isInnerWarmthActive = sothis.IsInnerWarmthActive();

            if (decreaseInnerWarmth)
            {
                sothis.IsInnerWarmthActiveDecreaseIt();
            }

            if (isInnerWarmthActive || soulHeatCounter == 0)
            {
                return;
            }

            soulHeatCounter = 0;

            ActivateOnSoulHeatHitValueEffects();

            OnUpdateSoulHeatHUD.Raise();

            // The HUD's start-up reset passes true here, so clearing the value on load makes no
            // sound.
            if (!noSFXResetSoulHeat)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(soulHeatZeroSFX);
            }
        }

        /// <summary>
        /// Inspector test buttons that move the value by one through ModifySoulHeat, so the
        /// character check, the cancel flag and clamping all apply.
        /// </summary>
        [Button]
        void MoreSoulHeat()
        {
            ModifySoulHeat(1);
        }

        [Button]
        void LessSoulHeat()
        {
            ModifySoulHeat(-1);
        }
    }
}
