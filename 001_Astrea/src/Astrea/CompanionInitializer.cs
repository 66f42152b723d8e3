/*
 * Sets up a companion unit's display and battle components from a RuntimeCompanion, and runs its
 * upgrade, repair and starting-effect flows. Each initialize path stores the runtime companion,
 * then reads the entry at CompanionData.GetCompanionLevels()[CompanionLevel] and passes its values
 * to the level text, corruption stats, sprite control, ability and effects components. The entry
 * points differ in which of these steps they run and in what order, for first setup, mid-battle
 * repair, end-of-battle repair and shop or reward use. Upgrades are coroutines: they change the
 * runtime level, wait, refresh every component from the new level entry, play power-up feedback
 * and then run a callback. runtimeCompanion must be set by an initialize call before anything
 * reads CompanionData or CompanionLevel.
 */
using GalreNia;
using UnityEngine;
using GalreNia.Events;
using UnityEngine.Serialization;
using TMPro;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NaughtyAttributes;
using FMODUnity;
using AG.Client;
using AG.Lib;
using AG.Client.UI;
using Spine.Unity;
using Rewired;
using Febucci.UI.Core;
using UnityEngine.Localization;

namespace Astrea
{
    public class CompanionInitializer : MonoBehaviour
    {
        [Header("Companion Upgrade")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Components To Initialize")]
        [SerializeField] private CompanionCorruptionStats companionCorruptionStats;
        [SerializeField] private CompanionSpriteControl companionSpriteControl;
        [SerializeField] private CompanionEffects companionEffects;
        /// <summary>
        /// When false, InitializeCompanionWithoutCompanionAbility and
        /// InitializeCompanionWithoutEffects skip the battle-only references. Methods such as
        /// EndOfBattleInitialize, UpdateUpgradedCompanion and PowerUpFeedbackCoroutine read those
        /// references without checking this flag, so they expect them to be assigned.
        /// </summary>
        [SerializeField] private bool companionForBattle;
        [SerializeField, ShowIf("companionForBattle")] private CompanionAbility companionAbility;
        [SerializeField] private TextMeshProUGUI companionLevelText;
        [SerializeField, ShowIf("companionForBattle")] private GameObject corruptionGaugeLevelAndEffects;
        [SerializeField, ShowIf("companionForBattle")] private UnitFeedbackHandler unitFeedbackHandler;
        [SerializeField, ShowIf("companionForBattle")] private CompanionSFXData companionSFXData;
        [SerializeField, ShowIf("companionForBattle")] private TooltipNameInstance tooltipNameInstance;

        [Header("Fainted Companion")]
        [SerializeField, ShowIf("companionForBattle")] private TargetInstance companionFaintedTargetInstance;

        [Header("VFX")]
        [SerializeField, ShowIf("companionForBattle")] private GameObject sentinelPowerUpVFXPrefab;
        [SerializeField, ShowIf("companionForBattle")] private GameObject sentinelRepairEndOfBattleVFXPrefab;

        [Header("Achievements")]
        [SerializeField, ShowIf("companionForBattle")] private AchievementData loyalPartnerAchievementData;

        [Header("Events")]
        [SerializeField, ShowIf("companionForBattle")] private GalreNia.Events.VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;

        [Header("SFX")]
        [SerializeField, ShowIf("companionForBattle")] private EventReference sentinelUpgradeSFX;

        [Header("Repair After Few Turns")]
        [SerializeField, ShowIf("companionForBattle")] private BattleActions.RepairAction repairAction;
        [SerializeField, ShowIf("companionForBattle")] private SentinelAutoRepairHUD sentinelAutoRepairHUD;

        public CompanionSpriteControl CompanionSpriteControl => companionSpriteControl;
        public UnitFeedbackHandler UnitFeedbackHandler => unitFeedbackHandler;
        public CompanionSFXData CompanionSFXData => companionSFXData;
        public TargetInstance CompanionFaintedTargetInstance => companionFaintedTargetInstance;
        public SentinelAutoRepairHUD SentinelAutoRepairHUD => sentinelAutoRepairHUD;
        public RuntimeCompanion RuntimeCompanion => runtimeCompanion;
        /// <summary>
        /// Both this property and CompanionLevel dereference runtimeCompanion, so reading either
        /// before an initialize call throws a NullReferenceException.
        /// </summary>
        public CompanionData CompanionData => runtimeCompanion.CompanionData;
        public int CompanionLevel => runtimeCompanion.CompanionLevel;
        public int PositioningIndex => positioningIndex;

        private RuntimeCompanion runtimeCompanion;
        /// <summary>
        /// Serialized, so the single-argument overload of InitializeCompanionEntirely passes the
        /// inspector value back in unchanged; only the four-argument overload replaces it.
        /// </summary>
        [SerializeField] private int positioningIndex;

        /// <summary>
        /// Set by OnChooseCompanionToAddStartingEffect and read by
        /// CompanionChosenToAddStartingEffectCoroutine, so the choice must be stored before
        /// CompanionChosenToAddStartingEffect is called.
        /// </summary>
        private StartingEffect startingEffectToAdd;

        public void InitializeCompanionEntirely(RuntimeCompanion runtimeCompanion, bool isPreviewCompanion = false)
        {
            InitializeCompanionEntirely(runtimeCompanion, positioningIndex, true, isPreviewCompanion);
        }

        /// <summary>
        /// Components run first because InitializeCompanionEffects reads the runtimeCompanion field
        /// that InitializeCompanionWithoutEffects assigns.
        /// </summary>
        public void InitializeCompanionEntirely(RuntimeCompanion runtimeCompanion, int positioningIndex, bool effectFeedback, bool isPreviewCompanion = false)
        {
            InitializeCompanionWithoutEffects(runtimeCompanion, positioningIndex);
            InitializeCompanionEffects(effectFeedback, isPreviewCompanion);
        }

        //Store Dice Recycle
        public void InitializeCompanionEntirelyWithoutStoreDiceRecycle(RuntimeCompanion runtimeCompanion)
        {
            // repair is false, so the sprite control runs its full Initialize with CompanionData.
            // The ability is then set up through InitializeWithoutStoreDice rather than
            // Initialize, and companionForBattle is not checked here.
            InitializeCompanionWithoutCompanionAbility(runtimeCompanion, positioningIndex, false);
            InitializeCompanionEffects(true);
            companionAbility.InitializeWithoutStoreDice(CompanionData.GetCompanionLevels()[CompanionLevel].CompanionDice, true);
        }

        public void InitializeCompanionWithoutEffects(RuntimeCompanion runtimeCompanion, int positioningIndex)
        {
            InitializeCompanionWithoutCompanionAbility(runtimeCompanion, positioningIndex, false);
            // The ability receives the dice of the current level entry; for example,
            // CompanionLevel 2 reads GetCompanionLevels()[2].CompanionDice.
            if(companionForBattle)
                companionAbility.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].CompanionDice);

            if(companionForBattle)
            {
                sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();
            }
        }

        /// <summary>
        /// The flags pick the sprite path. repair false runs the full sprite Initialize. repair
        /// true with startOfTurnRepair false runs InitializeRepairBrokenCompanion. Both true leave
        /// the sprite untouched here.
        /// </summary>
        private void InitializeCompanionWithoutCompanionAbility(RuntimeCompanion runtimeCompanion, int positioningIndex, bool repair, bool startOfTurnRepair = false)
        {
            this.positioningIndex = positioningIndex;
            this.runtimeCompanion = runtimeCompanion;

            if(companionForBattle)
            {
                corruptionGaugeLevelAndEffects.SetActive(true);
            }

            // The stored level is zero-based and shown one-based: level 0 displays "1" and level 4
            // displays "5".
            companionLevelText.SetText("{0}", CompanionLevel + 1);
            companionCorruptionStats.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].MaxCorruption, 0);
            
            if(companionForBattle)
                tooltipNameInstance.Initialize(runtimeCompanion.CompanionData.GetLocalizedCompanionName());

            if (repair)
            {
                if(!startOfTurnRepair)
                {
                    companionSpriteControl.InitializeRepairBrokenCompanion();
                }
            }
            else
            {
                companionSpriteControl.Initialize(CompanionData);
            }
        }

        public void InitializeCompanionEffects(bool effectFeedback = true, bool isPreviewCompanion = false)
        {
            companionEffects.Initialize(runtimeCompanion, effectFeedback, isPreviewCompanion);
        }

        public void RemoveAllCompanionEffectsWithCallbacks()
        {
            companionEffects.RemoveAllEffectsWithCallbacks();
        }

        //Repair Sentinel At End Of Battle
        public void EndOfBattleInitialize()
        {
            sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();

            if(companionCorruptionStats.IsDefeated())
            {
                if(companionForBattle)
                {
                    corruptionGaugeLevelAndEffects.SetActive(true);
                }

                companionSpriteControl.EndOfBattleInitializeBrokenCompanion();

                // The previous-effect variables are cleared before the effects are rebuilt from
                // runtimeCompanion on the next line.
                companionEffects.ResetPreviousEffectsVariables();

                InitializeCompanionEffects(false);

                ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(sentinelRepairEndOfBattleVFXPrefab, transform.position, 5f);
            }
            else
            {
                companionEffects.EndOfBattleInitializeAliveCompanion(runtimeCompanion.GetCombinedEffects());
            }

            companionCorruptionStats.EndOfBattleInitialize();

            // DRAW
            companionAbility.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].CompanionDice);
        }

        /// <summary>
        /// Reuses the runtimeCompanion and positioningIndex from the last initialize call. A
        /// start-of-turn repair skips the sprite reset inside
        /// InitializeCompanionWithoutCompanionAbility.
        /// </summary>
        public void InitializeCompanionEntirelyRepairAction(bool startOfTurnRepair)
        {
            sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();

            InitializeCompanionWithoutCompanionAbility(runtimeCompanion, positioningIndex, true, startOfTurnRepair);

            // DRAW
            companionAbility.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].CompanionDice);

            InitializeCompanionEffects(true);
        }

        /// <summary>
        /// Leaves positioningIndex, the sprite control and the ability untouched, so it suits views
        /// that only show the level, corruption and effects.
        /// </summary>
        public void InitializeCompanionNoSpriteControl(RuntimeCompanion runtimeCompanion, bool isPreviewCompanion = false)
        {
            this.runtimeCompanion = runtimeCompanion;

            companionLevelText.SetText("{0}", CompanionLevel + 1);
            companionCorruptionStats.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].MaxCorruption, 0);
            companionEffects.Initialize(runtimeCompanion, true, isPreviewCompanion);
        }

        /// <summary>
        /// Sets the reward state, then forces the upgrade to level index 4; the levelUpAmount of 0
        /// has no effect once maxLevelUpgrade overrides it. The callback raises the reward event
        /// and then refreshes the companion reward level reference.
        /// </summary>
        public void MaxUpgradeCompanion()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState(); //RewardActions

            StartCoroutine(UpgradeCompanionCoroutine(true, 0, () =>
            {
                OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
                currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
            }));
        }

        public void UpgradeCompanion(Action afterUpgradeAction)
        {
            StartCoroutine(UpgradeCompanionCoroutine(false, 1, afterUpgradeAction));
        }

        private IEnumerator UpgradeCompanionCoroutine(bool maxLevelUpgrade, int levelUpAmount, Action afterUpgradeAction)
        {
            // The new level is clamped at index 4. For example, 3 + 1 gives 4, 4 + 1 is capped to
            // 4, and UpgradeCompanionXTimes(3) from level 0 gives 3. There is no lower bound.
            int companionLevel = CompanionLevel + levelUpAmount;
            companionLevel = Math.Min(4, companionLevel);

            if (maxLevelUpgrade)
                companionLevel = 4; //Level 5

            // Runs while CompanionLevel still holds the old value; the new value is only stored on
            // the next line.
            runtimeCompanion.UpdateStartingEffectsCompanionUpgraded(companionLevel);

            runtimeCompanion.SetCompanionLevel(companionLevel);

            yield return new WaitForSeconds(0.5f);

            // UpdateUpgradedCompanion reads CompanionLevel, so it has to run after
            // SetCompanionLevel.
            UpdateUpgradedCompanion();

            yield return StartCoroutine(PowerUpFeedbackCoroutine(true));

            // The callback runs only after the feedback coroutine finishes, and it must not be
            // null.
            afterUpgradeAction.Invoke();
        }

        /// <summary>
        /// Blinks the sprite and spawns the power-up VFX, then waits until the feedback handler's
        /// SpawnFeedbackCoroutine is null. After that it waits 0.8 s, plus 0.7 s when VFX are
        /// enabled (1.5 s in total). When reward animations are disabled, it waits 0.4 s instead.
        /// </summary>
        public IEnumerator PowerUpFeedbackCoroutine(bool playSentinelUpgrade = true)
        {
            if(playSentinelUpgrade)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(sentinelUpgradeSFX);
            }
            
            VFXHandler vfxHandler = ReferenceSingleton<VFXHandler>.Instance;
            companionSpriteControl.OnBlink();
            vfxHandler.GetVFX(sentinelPowerUpVFXPrefab, gameObject.transform.position, 3f);

            yield return new WaitUntil(() => unitFeedbackHandler.SpawnFeedbackCoroutine == null);

            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                yield return new WaitForSeconds(0.8f);

                if (vfxHandler.IsVFXEnabled())
                {
                    yield return new WaitForSeconds(0.7f);
                }
            }
            else
            {
                yield return new WaitForSeconds(0.4f);
            }
        }

        public void UpdateUpgradedCompanion()
        {
            // Index 4 is the top level that the upgrade coroutine allows, so reaching it unlocks
            // the achievement.
            if(CompanionLevel == 4)
            {
                loyalPartnerAchievementData.Unlock(true);
            }

            companionAbility.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].CompanionDice);
            companionLevelText.SetText("{0}", CompanionLevel + 1);
            companionCorruptionStats.Initialize(CompanionData.GetCompanionLevels()[CompanionLevel].MaxCorruption, 0);
            companionEffects.UpdateUpgradedCompanionEffects(runtimeCompanion.GetCombinedEffects());
        }

        /// <summary>
        /// Like MaxUpgradeCompanion, but it raises the level by upgradeAmount, and its callback
        /// moves to the end-of-battle state instead of raising the reward event.
        /// </summary>
        public void UpgradeCompanionXTimes(int upgradeAmount)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            StartCoroutine(UpgradeCompanionCoroutine(false, upgradeAmount, () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
            }));
        }

        public void OnChooseCompanionToAddStartingEffect(StartingEffect startingEffectToAdd)
        {
            this.startingEffectToAdd = startingEffectToAdd;
        }

        public void CompanionChosenToAddStartingEffect()
        {
            StartCoroutine(CompanionChosenToAddStartingEffectCoroutine());
        }

        private IEnumerator CompanionChosenToAddStartingEffectCoroutine()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            // The effect is added both to the runtime data, which later rebuilds use, and to the
            // live effects component, so it shows at once.
            runtimeCompanion.AddStartingEffect(startingEffectToAdd);

            companionEffects.AddEffect(startingEffectToAdd.Effect, startingEffectToAdd.EffectAmount, true, true, null, true, -1, false);
            
            yield return StartCoroutine(PowerUpFeedbackCoroutine(true));
            
            OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
        }

        //Repair Sentinel In The Middle Of Battle After Few Turns
        public bool CheckSentinelBrokenTurnsCounter()
        {
            if (sentinelAutoRepairHUD.CheckSentinelBrokenTurnsCounter())
            {
                InvokeAlternatives.Invoke(CoroutineHandler.Instance, sentinelAutoRepairHUD.DelayToRepairSentinel, () =>
                {
                    // Reuses the end-of-battle sprite repair, which plays the repairing SFX and
                    // restores the idle animation, light and smoke.
                    companionSpriteControl.EndOfBattleInitializeBrokenCompanion();

                    ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(sentinelRepairEndOfBattleVFXPrefab, transform.position, 5f);

                    // The repair action is pointed at the fainted target object rather than at
                    // this component's own GameObject.
                    repairAction.InitializeCompanion(companionFaintedTargetInstance.gameObject, true, -1, true);

                    // The boost check goes through InvokeAfterFrame instead of being called
                    // directly, so it does not run inside the same call as
                    // repairAction.InitializeCompanion.
                    InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.Instance, () =>
                    {
                        companionEffects.CheckBoostStartOfTurnRepair();
                    }, false);
                });

                return true;
            }

            return false;
        }
    }
}
