/*
 * Holds the battle-speed and reward-animation settings, loaded from the save system at Start and
 * updated by the settings callbacks. One speed index picks both a speed factor (smaller for the
 * faster settings with the defaults) and a Unity time scale. SetTimeScaleSpeedBasedOnBattleSpeed
 * applies the time scale; changing the index alone leaves Time.timeScale untouched.
 */
using UnityEngine;

namespace Astrea
{
    public class GameplayHandler : ReferenceSingleton<GameplayHandler>
    {
        [Header("Assets")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Battle Speed Factor")]
        [SerializeField] private float battleSpeedDefault = 1;
        [SerializeField] private float battleSpeedFast = 0.66f;
        [SerializeField] private float battleSpeedFaster = 0.33f;
        [SerializeField] private float battleSpeedUltraFast = 0.05f;

        [Header("Battle Speed Time Scale")]
        [SerializeField] private float timeScaleDefault = 1;
        [SerializeField] private float timeScaleFast = 2;
        [SerializeField] private float timeScaleFaster = 3.5f;
        [SerializeField] private float timeScaleUltraFast = 5;

        [Header("Runtime")]
        [SerializeField] private int battleSpeedIndex;
        [SerializeField] private bool disableRewardsAnimation;
        public bool DisableRewardsAnimation => disableRewardsAnimation;

        private void Start()
        {
            battleSpeedIndex = saveSystem.LoadBattleSpeedSetting();
            disableRewardsAnimation = saveSystem.LoadDisableRewardAnimationsSetting();
        }

        #region Game Settings
        public void OnBattleSpeedChanged(int battleSpeedIndex)
        {
            // Only stores the index; the new time scale applies at the next call to
            // SetTimeScaleSpeedBasedOnBattleSpeed.
            this.battleSpeedIndex = battleSpeedIndex;
        }

        public void OnDisableRewardAnimationsToggle(bool disableRewardsAnimation)
        {
            this.disableRewardsAnimation = disableRewardsAnimation;
        }
        #endregion

        #region Battle Speed
        public float GetBattleSpeedFactor()
        {
            // Indexes 0, 1 and 2 each pick their own value, and any other index, including a
            // negative one, gets the ultra-fast value. With the defaults, index 2 gives 0.33.
            if (battleSpeedIndex == 0)
            {
                return battleSpeedDefault;
            }
            else if (battleSpeedIndex == 1)
            {
                return battleSpeedFast;
            }
            else if (battleSpeedIndex == 2)
            {
                return battleSpeedFaster;
            }
            else
            {
                return battleSpeedUltraFast;
            }
        }

        public float GetTimeScaleSpeed()
        {
            // Uses the same index mapping as GetBattleSpeedFactor, so index 2 gives a time scale
            // of 3.5 with the defaults.
            if (battleSpeedIndex == 0)
            {
                return timeScaleDefault;
            }
            else if (battleSpeedIndex == 1)
            {
                return timeScaleFast;
            }
            else if (battleSpeedIndex == 2)
            {
                return timeScaleFaster;
            }
            else
            {
                return timeScaleUltraFast;
            }
        }

        public void SetTimeScaleSpeedBasedOnBattleSpeed()
        {
            // While InputManager reports a pause, Time.timeScale is left as it is.
            if (ReferenceSingleton<InputManager>.Instance.IsPaused)
            {
                return;
            }

            Time.timeScale = GetTimeScaleSpeed();
        }

        public void ResetTimeScale()
        {
            // Sets 1 whatever the speed setting, without checking the pause state.
            Time.timeScale = 1;
        }
        #endregion
    }
}
