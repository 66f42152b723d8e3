/*
 * Base for actions gated by soul heat. It resolves the effective soul heat, which becomes 10 while
 * the player's distortion hieroglyph is active, and offers two ways to read it: one that leaves
 * the distortion effect alone and one that consumes it. After a cast, CheckDecreaseSoulHeat spends
 * soul heat by resetting it or lowering it by a set amount. It also builds localized descriptions
 * by filling an amount into strings from the localization manager.
 */
using Febucci.UI.Core;
using NaughtyAttributes;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;

namespace Astrea.BattleActions
{
    public class MinimumSoulHeatBasedAction : BattleAction
    {
        /// <summary>
        /// Localization keys; Smart.Format inserts the amount into the looked-up string.
        /// </summary>
        const string decreaseSoulHeatID = "DecreaseSoulHeat";
        public const string minimumSoulHeatID = "MinimumSoulHeat";

        [Header("Soul Heat")]
        [SerializeField] protected SoulHeat soulHeat;

        [Header("Decrease Soul Heat")]
        [SerializeField] protected bool resetSoulHeatAfterUse;
        [SerializeField] bool decreaseSoulHeat;
        [SerializeField, ShowIf("decreaseSoulHeat")] int decreaseSoulHeatAmount;

        public string GetDecreaseSoulHeatLocalized()
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(decreaseSoulHeatID), decreaseSoulHeatAmount);
        }

        public string GetMinimumSoulHeatLocalized(int minimumSoulHeatAmount)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(minimumSoulHeatID), minimumSoulHeatAmount);
        }

        public SoulHeat SoulHeat => soulHeat;
        public bool ResetSoulHeatAfterUse => resetSoulHeatAfterUse;
        public bool DecreaseSoulHeat => decreaseSoulHeat;
        public int DecreaseSoulHeatAmount => decreaseSoulHeatAmount;

        /// <summary>
        /// Reset takes precedence: with both flags set, soul heat is reset and not decreased.
        /// </summary>
        protected void CheckDecreaseSoulHeat()
        {
            if (resetSoulHeatAfterUse)
            {
                soulHeat.ResetSoulHeat();
            }
            else if (decreaseSoulHeat)
            {
                soulHeat.ModifySoulHeat(-decreaseSoulHeatAmount);
            }
        }

        /// <summary>
        /// Only reads; activateFeedback is passed to the distortion check, which decides whether
        /// feedback plays.
        /// </summary>
        public int GetSoulHeatAmountToUse(bool activateFeedback)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsDistortionHieroglyphActive(activateFeedback))
            {
                return 10;
            }
            else
            {
                return soulHeat.SoulHeatCounter;
            }
        }

        /// <summary>
        /// Checks the real counter first, so the distortion effect is consumed only when it is
        /// needed to reach 10; at a counter of 12 this returns 10 and leaves distortion untouched.
        /// </summary>
        public int GetSoulHeatAmountToUseAndDecreaseEffect()
        {
            if (soulHeat.SoulHeatCounter >= 10)
            {
                return 10;
            }

            if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsDistortionHieroglyphActiveAndDecreaseEffect())
            {
                return 10;
            }
            else
            {
                return soulHeat.SoulHeatCounter;
            }
        }

        /// <summary>
        /// Consumes distortion only when the counter is below the given minimum; the result of the
        /// call is discarded.
        /// </summary>
        public void IsDistortionHieroglyphActiveDecreaseEffect(int minimumSoulHeatToCheck)
        {
            if (soulHeat.SoulHeatCounter < minimumSoulHeatToCheck)
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsDistortionHieroglyphActiveAndDecreaseEffect();
            }
        }
    }
}
