/*
 * Runs the victory panel shown after a battle. Initialize picks one of two paths. The reward path
 * takes the reward-holder prefab matching the map's current reward from the pool and shows the
 * collect button. The no-reward path shows the continue button and sets the nebula alpha. Each
 * path records the active button and registers the panel with the input manager. OnGoToMap fades
 * the panel out and returns it and its reward holder to the pool. GoToAstreasGate runs a timed
 * transition that spawns the gate prefab.
 */
using GalreNia.Variables;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Class responsible for managing the Battle Victory Panel.
    /// </summary>
    public class BattleVictoryPanel : MonoBehaviour
    {
        /// <summary>
        /// Each entry pairs a ClearingReward with the reward-holder prefab shown for it;
        /// GetRewardHolderPrefab scans these entries in order.
        /// </summary>
        [Header("Reward Holder")]
        [SerializeField] private BattleVictoryPanelRewardHolder[] battleVictoryPanelRewardHolders;

        [Header("Components")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private Transform rewardHolderHolder;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private GameObject collectRewardsButton;
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private Canvas canvas;

        [Header("Ground Zero Boss Victory Without Rewards")]
        [SerializeField] private GameObject continueButton;
        [SerializeField] private float noRewardNebulaAlpha;
        [SerializeField] private GameObject astreasGatePrefab;
        [SerializeField] private Image nebulosaImage;
        [SerializeField] private FadeCanvasGroup transitionToAstreasGateFadeCanvasGroup;
        [SerializeField] private GalreNia.Events.BoolEvent OnToggleUpperHUDFade;
        [SerializeField] private float delayToFadeOutToGate;

        /// <summary>
        /// Assigned only on the reward path of Initialize; OnGoToMap hands it back to the pool.
        /// </summary>
        private GameObject rewardHolder;
        private GameObject currentButton;

        public GameObject RewardHolder => rewardHolder;
        public GameObject CurrentButton => currentButton;

        public void OnGoToMap()
        {
            // Both objects go back to the pool only after the fade-out finishes, so the panel
            // stays visible while it fades.
            fadeCanvasGroup.OnFadeWithAction(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(rewardHolder);
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }

        public void OnFadeVictoryPanel(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }

        /// <summary>
        /// Awake runs once per instance, so a panel taken back out of the pool keeps the camera
        /// assigned here.
        /// </summary>
        private void Awake()
        {
            canvas.worldCamera = mainCameraReference.value;
        }

        /// <summary>
        /// Exactly one of the two buttons is active. The second argument tells the input manager
        /// which path is in use: false for no reward, true for rewards.
        /// </summary>
        public void Initialize(bool noReward)
        {
            continueButton.SetActive(noReward);
            collectRewardsButton.SetActive(!noReward);

            if (noReward)
            {
                currentButton = continueButton;
                nebulosaImage.SetAlpha(noRewardNebulaAlpha);
                ReferenceSingleton<InputManager>.Instance.InitializeBattleVictory(this, false);
            }
            else
            {
                // The pool is asked for the prefab by its name and parents the result under
                // rewardHolderHolder. CurrentReward needs a matching entry, because the lookup
                // returns null when none matches and reading .name would then fail.
                rewardHolder = ReferenceSingleton<PoolHandler>.Instance.GetObject(GetRewardHolderPrefab(mapHandler.CurrentReward).name, rewardHolderHolder);
                currentButton = collectRewardsButton;
                ReferenceSingleton<InputManager>.Instance.InitializeBattleVictory(this, true);
            }
        }

        /// <summary>
        /// When a reward appears in two entries, the first one wins; returns null when none
        /// matches.
        /// </summary>
        private GameObject GetRewardHolderPrefab(ClearingReward clearingReward)
        {
            for (int i = 0; i < battleVictoryPanelRewardHolders.Length; i++)
            {
                if (battleVictoryPanelRewardHolders[i].clearingReward == clearingReward)
                {
                    return battleVictoryPanelRewardHolders[i].rewardHolderPrefab;
                }
            }

            return null;
        }

        public void ContinueButtonPressed()
        {
            GoToAstreasGate(true);
        }

        /// <summary>
        /// The steps run in sequence: the transition fades in, the delay elapses, the gate prefab
        /// is spawned, and three frames later the transition fades out. With noReward the victory
        /// panel also fades out, and the transition is deactivated when that panel fade ends.
        /// Otherwise the transition deactivates itself after its own fade.
        /// </summary>
        public void GoToAstreasGate(bool noReward)
        {
            OnToggleUpperHUDFade.Raise(false);

            transitionToAstreasGateFadeCanvasGroup.gameObject.SetActive(true);
            transitionToAstreasGateFadeCanvasGroup.Fade(true, () =>
            {
                this.Invoke(delayToFadeOutToGate, () =>
                {
                   
                    Instantiate(astreasGatePrefab);

                    this.InvokeAfterMultipleFrames(3, () =>
                    {
                        if (noReward)
                        {
                            fadeCanvasGroup.Fade(false, () => transitionToAstreasGateFadeCanvasGroup.gameObject.SetActive(false));
                            transitionToAstreasGateFadeCanvasGroup.Fade(false);
                        }
                        else
                        {
                            transitionToAstreasGateFadeCanvasGroup.Fade(false, () => transitionToAstreasGateFadeCanvasGroup.gameObject.SetActive(false));
                        }

                    }, false);


                });

            });
        }

       

        [Serializable]
        public class BattleVictoryPanelRewardHolder
        {
            public ClearingReward clearingReward;
            public GameObject rewardHolderPrefab;
        }
    }
}
