/*
 * Runs the gameplay tab: run timer, reward animation skipping, battle speed and no dice rolling.
 * Each setting has a cache field that holds its last saved value, false or index 0 when SaveSystem
 * has no key for it, and loading copies that cache into the control. SaveSettings writes a setting
 * and raises its event only when the control differs from the cache. ResetSettings copies the
 * caches back into the controls without saving.
 */
using UnityEngine;
using GalreNia.Events;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
    public class CanvasGameplay : MonoBehaviour
    {
        [Header("Save System")]
        [SerializeField]
        SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField]
        Canvas gameplayCanvas;

        [Header("Battle Speed")]
        [SerializeField]
        TMP_Dropdown battleSpeedTMPDropdown;
        [SerializeField]
        DropdownLocalizer battleSpeedDropdownLocalizer;
        [SerializeField]
        IntEvent OnBattleSpeedChanged;

        [Header("No Dice Rolling")]
        [SerializeField]
        Toggle noDiceRollingToggle;
        [SerializeField]
        BoolEvent OnNoDiceRollingToggle;

        [Header("Disable Reward Animations")]
        [SerializeField]
        Toggle disableRewardAnimationsToggle;
        [SerializeField]
        BoolEvent OnDisableRewardAnimationsToggle;

        [Header("Run Timer")]
        [SerializeField]
        Toggle runTimerToggle;
        [SerializeField]
        VoidEvent OnShowRunTimer;
        [SerializeField]
        VoidEvent OnHideRunTimer;
        /// <summary>
        /// Last saved values, compared with the controls on save and restored by ResetSettings.
        /// </summary>
        bool cacheRunTimerSetting = false;
        bool cacheNoDiceRollingSetting = false;
        int cacheBattleSpeedIndex = 0;
        bool cacheDisableRewardAnimationsSetting = false;
        
        public void Initialize()
        {
            // The localizer is initialized before LoadBattleSpeedSetting assigns the dropdown's
            // value.
            battleSpeedDropdownLocalizer.Initialize();

            LoadRunTimerSetting();
            LoadDisableRewardAnimationsSetting();
            LoadBattleSpeedSetting();
            LoadNoDiceRollingSetting();
        }

        void LoadRunTimerSetting()
        {
            if (saveSystem.HasRunTimerSettingSaveKey())
            {
                cacheRunTimerSetting = saveSystem.LoadRunTimerSetting();
            }
            // If no value was saved, the field keeps its false default.
            runTimerToggle.isOn = cacheRunTimerSetting;
        }


        void SaveRunTimerSetting()
        {
            if (cacheRunTimerSetting != runTimerToggle.isOn)
            {
                cacheRunTimerSetting = runTimerToggle.isOn;
                saveSystem.SaveRunTimerSetting(cacheRunTimerSetting);

                // The run timer uses two void events, one to show and one to hide, instead of a
                // bool event.
                if (cacheRunTimerSetting) OnShowRunTimer.Raise();
                else OnHideRunTimer.Raise();
            }
        }

        void LoadNoDiceRollingSetting()
        {
            if (saveSystem.HasNoDiceRollingSettingSaveKey())
            {
                cacheNoDiceRollingSetting = saveSystem.LoadNoDiceRollingSetting();
            }
            noDiceRollingToggle.isOn = cacheNoDiceRollingSetting;
        }

        void SaveNoDiceRollingSetting()
        {
            if (cacheNoDiceRollingSetting != noDiceRollingToggle.isOn)
            {
                cacheNoDiceRollingSetting = noDiceRollingToggle.isOn;
                saveSystem.SaveNoDiceRollingSetting(cacheNoDiceRollingSetting);

                OnNoDiceRollingToggle.Raise(cacheNoDiceRollingSetting);
            }
        }

        void LoadBattleSpeedSetting()
        {
            if (saveSystem.HasBattleSpeedSettingSaveKey())
            {
                cacheBattleSpeedIndex = saveSystem.LoadBattleSpeedSetting();
            }
            // With no saved key this is index 0; assigning value notifies the dropdown's listeners
            // if it changes.
            battleSpeedTMPDropdown.value = cacheBattleSpeedIndex;
        }

        void SaveBattleSpeedSetting()
        {
            // Example: with cache 0 and the dropdown on 2, this saves 2 and raises
            // OnBattleSpeedChanged(2); a second save with no change does nothing.
            if (cacheBattleSpeedIndex != battleSpeedTMPDropdown.value)
            {
                cacheBattleSpeedIndex = battleSpeedTMPDropdown.value;
                saveSystem.SaveBattleSpeedSetting(cacheBattleSpeedIndex);

                OnBattleSpeedChanged.Raise(cacheBattleSpeedIndex);
            }
        }

        void LoadDisableRewardAnimationsSetting()
        {
            if (saveSystem.HasDisableRewardAnimationsSettingSaveKey())
            {
                cacheDisableRewardAnimationsSetting = saveSystem.LoadDisableRewardAnimationsSetting();
            } 
            disableRewardAnimationsToggle.isOn = cacheDisableRewardAnimationsSetting;
        }

        void SaveDisableRewardAnimationsSetting()
        {
            if (cacheDisableRewardAnimationsSetting != disableRewardAnimationsToggle.isOn)
            {
                cacheDisableRewardAnimationsSetting = disableRewardAnimationsToggle.isOn;
                saveSystem.SaveDisableRewardAnimationsSetting(cacheDisableRewardAnimationsSetting);

                OnDisableRewardAnimationsToggle.Raise(cacheDisableRewardAnimationsSetting);
            }
        }

        public void SaveSettings()
        {
            SaveRunTimerSetting();
            SaveDisableRewardAnimationsSetting();
            SaveBattleSpeedSetting();
            SaveNoDiceRollingSetting();
        }

        public void ResetSettings()
        {
            runTimerToggle.isOn = cacheRunTimerSetting;
            noDiceRollingToggle.isOn = cacheNoDiceRollingSetting;
            disableRewardAnimationsToggle.isOn = cacheDisableRewardAnimationsSetting;
            // Nothing is written to SaveSystem here; the next SaveSettings compares against these
            // same cache values.
            battleSpeedTMPDropdown.value = cacheBattleSpeedIndex;
        }

        public void GameplayTabPressed()
        {
            // Both the GameObject and the Canvas component are switched; OtherTabPressed turns
            // both off.
            gameplayCanvas.gameObject.SetActive(true);
            gameplayCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            gameplayCanvas.gameObject.SetActive(false);
            gameplayCanvas.enabled = false;
        }
    }
}
