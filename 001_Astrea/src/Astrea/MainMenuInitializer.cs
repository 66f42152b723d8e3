/*
 * On scene start, prepares the main menu. It clears the daily-run flag and records the intro
 * cutscene as seen on a first launch. In demo builds it spawns the attract-mode video when the
 * event demo is on, then stops. Otherwise it recalculates player progression and raises the stats
 * and compendium event if localization is already loaded.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for initialize the main menu scene.
    /// </summary>
    public class MainMenuInitializer : MonoBehaviour
    {
        #region Inspector fields
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializeGameStatsAndCompendium;
        
        [SerializeField] private GameObject attractModeVideoPlayerPrefab;
        
        [SerializeField] private PlayerProgressionData playerProgressionData;
        #endregion
        #region Methods
        #region LifeCycle
        private void Start()
        {
            ReferenceSingleton<AssetsReference>.Instance.GameController.SetIsDailyRun(false);

            // The cutscene key is written only when none exists yet and launchingActivity is
            // false.
            if(!saveSystem.HasIntroductionCutsceneSaveKey() && !ReferenceSingleton<AssetsReference>.Instance.GameController.launchingActivity)
                saveSystem.SaveIntroductionCutscene(true);
            
            if(ReferenceSingleton<AssetsReference>.Instance.GameController.IsDemo)
            {
                if(ReferenceSingleton<AssetsReference>.Instance.GameController.IsEventDemo)
                {
                    Instantiate(attractModeVideoPlayerPrefab);
                }

                // Every demo build returns here, so neither the progression calculation nor the
                // stats and compendium event runs for demos.
                return;
            }
                
            

            if(!ReferenceSingleton<AssetsReference>.Instance.GameController.IsDemo)
                playerProgressionData.CalculatePlayerProgressionPercentage();
            
            // The event is raised only if the localization table was already loaded when Start
            // ran.
            if(ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
                OnInitializeGameStatsAndCompendium.Raise();
        }
        #endregion

        #region Events Updates
        public void OnLocalizedTableLoaded()
        {

        }
        #endregion
        #endregion
    }
}
