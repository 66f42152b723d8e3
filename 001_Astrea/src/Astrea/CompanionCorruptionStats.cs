/*
 * Tracks a companion's corruption on top of CorruptionStats. It adds the companion's active link
 * bonuses to incoming corruption, refreshes its gauge on every UpdateCorruption, and notifies omen
 * handlers and run data when the gauge fills. Initialize or EndOfBattleInitialize set the baseline
 * maximum, and IncreaseMaxCorruption and DecreaseMaxCorruption offset from that baseline. A full
 * gauge goes through CompanionCompletelyCorrupted, whose completelyCorrupted flag lets the defeat
 * callbacks fire once until ResetCompletelyCorrupted clears it, and which skips them while
 * CompanionEffects reports JustRecycled.
 */
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class CompanionCorruptionStats : CorruptionStats
    {
        #region Variables

        [Header("Companion Components")]
        [SerializeField] private CompanionCorruptionGauge companionCorruptionGauge;
        [SerializeField] private GameObject aliveCompanion;

        [SerializeField] private bool companionForBattle;
        /// <summary>
        /// Shown in the inspector only when companionForBattle is set;
        /// ToggleAliveAndFaintedCompanion keeps it in the opposite active state to aliveCompanion.
        /// </summary>
        [SerializeField, ShowIf("companionForBattle")] private GameObject faintedCompanion;

        /// <summary>
        /// Baseline max corruption from the last Initialize; both max-corruption changes compute
        /// from this value, not from the current max, so repeated calls don't stack.
        /// </summary>
        private int originalMaxCorruption;
        /// <summary>
        /// Bonus last applied by IncreaseMaxCorruption, kept so the next call shifts
        /// currentCorruption only by the difference.
        /// </summary>
        private int currentAugmentedWeldingAmount;
        /// <summary>
        /// Set once the companion has gone through the full-corruption path; blocks a second run of
        /// the defeat callbacks until ResetCompletelyCorrupted.
        /// </summary>
        private bool completelyCorrupted;

        #endregion

        #region Properties

        public bool CompanionForBattle => companionForBattle;
        private CompanionSpriteControl companionSpriteControl => spriteControl as CompanionSpriteControl;

        #endregion
        #region API

        public void ResetCompletelyCorrupted()
        {
            completelyCorrupted = false;
        }

        public void OnPlayerCompletelyCorruptedAnimation()
        {
            DisableAliveCompanion(true);
            companionSpriteControl.PlayReceiveFatalDamage();
        }

        public void Initialize(int companionMaxCorruption, int currentCorruption)
        {
            this.currentCorruption = currentCorruption;
            maxCorruption = companionMaxCorruption;
            originalMaxCorruption = companionMaxCorruption;
            companionCorruptionGauge.Initialize(companionMaxCorruption);
            spawnFeedbackCoroutine = null;

            if (GameScenesUtils.IsBattleScene())
            {
                ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction?.Invoke();
            }
        }

        public void EndOfBattleInitialize()
        {
            // Restores the max to the Initialize baseline, dropping any bonus, and empties
            // corruption before the gauge is redrawn.
            maxCorruption = originalMaxCorruption;
            companionSpriteControl.InitializeSkeletonAndLight();
            currentCorruption = 0;
            companionCorruptionGauge.UpdateMaxCorruption(currentCorruption, (int)maxCorruption);

            if (GameScenesUtils.IsBattleScene())
            {
                ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction?.Invoke();
            }
        }

        public override int Purify(int amount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // The base returns the amount it settled on, and that value, not the requested one, is
            // passed to the omen.
            amount = base.Purify(amount, source, corruptionPurifyModifierEnum, playSFX);

            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                ReferenceSingleton<AustraOmensHandler>.Instance.TempestPollenOmenAction?.Invoke(amount);
            }

            return amount;
        }

        public override int Corrupt(int amount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            CompanionEffects companionEffects = unitEffects as CompanionEffects;

            // Each link adds its corruption increase, which is 0 when the link is inactive: 3
            // incoming with a rock plate link adding 2 and the rest inactive reaches the base as
            // 5.
            int rockPlateCorruptAmount = companionEffects.IsLinkRockPlateActiveGetCorruptionIncreaseAmount();
            amount += rockPlateCorruptAmount;
            int boostLinkCorruptAmount = companionEffects.IsBoostLinkEffectActiveGetCorruptionIncreaseAmount();
            amount += boostLinkCorruptAmount;
            int empowerLinkAmount = companionEffects.IsLinkEmpowerActiveGetCorruptionIncreaseAmount();
            amount += empowerLinkAmount;
            int thornLinkAmount = companionEffects.IsLinkThornActiveGetCorruptionIncreaseAmount();
            amount += thornLinkAmount;

            return base.Corrupt(amount, source, corruptionPurifyModifierEnum, playSFX);
        }

        public void InstantlyDefeatCompanionScrapping(BattleActions.CompanionScrappingAction companionScrappingAction)
        {
            // Snapshots effects before the gauge is forced full; this path calls the callbacks
            // directly instead of going through CompanionCompletelyCorrupted, so neither the
            // completelyCorrupted flag nor JustRecycled is involved.
            GetComponent<CompanionEffects>().SavePreviousEffects();
            currentCorruption = maxCorruption;
            UpdateCorruption(CorruptionPurifyModifierEnum.NONE);
            companionSpriteControl.PlayReceiveFatalDamageInstantlyDefeatCompanionScrapping(companionScrappingAction);
            CompanionCompletelyCorruptedCallbacks();
        }

        protected override void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            // A negative value means purification went past zero; the excess is reported as a
            // positive amount (-4 reports 4) before the base update runs.
            if (currentCorruption < 0)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerAndSentinelsExceededPurify((int)-currentCorruption);
            }
            base.UpdateCorruption(corruptionPurifyModifierEnum);
            companionCorruptionGauge.UpdateCorruptionGauge(currentCorruption);
        }

        protected override void CorruptedMoreThanPurified()
        {
            // Only an exact match with maxCorruption counts as full; any other corrupting change
            // plays the normal corruption reaction.
            if (this.currentCorruption == this.maxCorruption)
            {
                CompanionCompletelyCorrupted();
            }

            else
            {
                spriteControl.OnReceiveCorruption();
            }
        }

        protected override void PurifiedMoreThanCorrupted()
        {
            spriteControl.OnReceivePurify();
        }

        protected void CompanionCompletelyCorrupted()
        {
            Debug.Log("**** CompanionCompletelyCorrupted: " + completelyCorrupted + " ****");

            // Already broken: only the hit reaction replays, so run data and omens are not counted
            // again.
            if (completelyCorrupted)
            {
                spriteControl.OnReceiveCorruption();
                return;
            }

            // The snapshot is taken before the recycle check, so a recycled companion still has
            // its effects saved but is not marked broken and gets no fatal animation or callbacks.
            GetComponent<CompanionEffects>().SavePreviousEffects();
            if ((unitEffects as CompanionEffects).JustRecycled == true)
            {
                return;
            }

            completelyCorrupted = true;
            spriteControl.OnReceiveFatalDamage();
            CompanionCompletelyCorruptedCallbacks();
        }

        private void CompanionCompletelyCorruptedCallbacks()
        {
            // Shared by both defeat paths: counts a broken sentinel in the run data, then lets the
            // rite check and staff capacitor react.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.BrokenSentinelAmount++;
            ReferenceSingleton<AssetsReference>.Instance.IndigoRiteAction.IndigoRiteTriggerCheck();

            ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction?.Invoke();
        }

        public void DisableAliveCompanion(bool playerCompletelyCorrupted)
        {
            // The auto-repair HUD is told whether the player was the one fully corrupted before
            // the alive object is swapped for the fainted one.
            GetComponent<CompanionInitializer>().SentinelAutoRepairHUD.Initialize(playerCompletelyCorrupted);
            ToggleAliveAndFaintedCompanion(false);
        }

        public void ToggleAliveAndFaintedCompanion(bool value)
        {
            aliveCompanion.SetActive(value);
            faintedCompanion.SetActive(!value);
        }

        public void ToggleAliveCompanion(bool value)
        {
            aliveCompanion.SetActive(value);
        }

        public void InitializeAugmentedWelding()
        {
            this.currentAugmentedWeldingAmount = 0;
        }

        /// <summary>
        /// amount is the total bonus, not an increment. With original 10 and current 3,
        /// IncreaseMaxCorruption(2) gives max 12 and current 5; a later IncreaseMaxCorruption(5)
        /// gives max 15 and current 8, since only the extra 3 is added.
        /// </summary>
        public void IncreaseMaxCorruption(int amount)
        {
            this.maxCorruption = originalMaxCorruption + amount;
            this.currentCorruption += amount - currentAugmentedWeldingAmount;
            this.currentAugmentedWeldingAmount = amount;
            this.companionCorruptionGauge.UpdateMaxCorruption(this.currentCorruption, (int)this.maxCorruption);
        }

        public void DecreaseMaxCorruption(int amount)
        {
            // Only the max and the gauge move; currentCorruption and the stored welding amount
            // stay as they were.
            this.maxCorruption = originalMaxCorruption - amount;
            this.companionCorruptionGauge.UpdateMaxCorruption(this.currentCorruption, (int)this.maxCorruption);

        }

        public override bool IsDefeated()
        {
            // Defeat is exact equality with the max, the same test CorruptedMoreThanPurified uses
            // for a full gauge.
            return currentCorruption == maxCorruption;
        }

        #endregion
    }
}
