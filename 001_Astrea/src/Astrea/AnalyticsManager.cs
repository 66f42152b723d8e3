/*
 * Wraps Unity Gaming Services Analytics for the game. The first Awake initializes the services
 * once per process, with an environment chosen by whether the build is a demo. After
 * initialization it starts data collection only if a saved agreement exists and is true. The event
 * methods build string-keyed parameter dictionaries from the current run and map state. They turn
 * them into CustomEvents through RecordEventConvertingOldSDK and flush some of them right away.
 * EraseSaveButtonPressed keeps the agreement across a save wipe: call it with true before deleting
 * the file and with false afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Services.Analytics;
using Unity.Services.Core;
using Unity.Services.Core.Environments;

using Event = Unity.Services.Analytics.Event;

namespace Astrea
{
    public class AnalyticsManager : ReferenceSingleton<AnalyticsManager>
    {
        private const string areaIndexParameter = "AreaIndex";
        private const string difficultyLevelParameter = "DifficultyLevel";
        private const string battlePackageParameter = "BattlePackage";
        private const string characterParameter = "Character";

        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler = default;
        [SerializeField] private SaveSystem saveSystem = default;

        /// <summary>
        /// The flag is static, so a later instance's Awake does not initialize the services again.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// Holds the agreement read just before a save wipe, so it can be written back afterwards.
        /// </summary>
        private bool agreementSave;

        public string AreaIndexParameter => areaIndexParameter;
        public string DifficultyLevelParameter => difficultyLevelParameter;
        public string BattlePackageParameter => battlePackageParameter;
        public string CharacterParameter => characterParameter;

        protected override void Awake()
        {
            base.Awake();

            if (!initialized)
            {
                initialized = true;

                InitializeAnalytics();
            }
        }

        public async void InitializeAnalytics()
        {
            var options = new InitializationOptions();

            options.SetEnvironmentName(

                ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo ?

                "production-demo" : "production"

                );

            // Consent is checked only after the services finish initializing, since
            // StartDataCollection needs an initialized AnalyticsService.
            await UnityServices.InitializeAsync(options);

            VerifyConsent();
        }

        public void VerifyConsent()
        {
            // Data collection starts only when an agreement key exists and holds true; a missing
            // key and a refusal both leave it off.
            if (!saveSystem.HasAgreementSaveKey()) return;

            if (!saveSystem.LoadAgreement()) return;

            ConsentGiven();
        }

        public void RecordEventConvertingOldSDK(string eventName, Dictionary<string, object> eventParams)
        {
            var newEvent = new CustomEvent(eventName);

            // Copies every key/value pair into the CustomEvent unchanged; the parameter names must
            // match those the analytics service expects.
            foreach (var key in eventParams.Keys)
            {
                newEvent.Add(key, eventParams[key]);
            }

            AnalyticsService.Instance.RecordEvent(newEvent);
        }

        public void StarShardsPerAreaAnalytics(bool endOfBattleStateCalling)
        {
            // Unlike the battle events, this event is skipped entirely without a stored true
            // agreement.
            if (!saveSystem.HasAgreementSaveKey()) return;

            if (!saveSystem.LoadAgreement()) return;

            string eventName = "StarShardsPerArea";
            Dictionary<string, object> eventParameters = new Dictionary<string, object>
            {
                { characterParameter, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName},
                { areaIndexParameter, mapHandler.CurrentAreaIndex + (endOfBattleStateCalling ? 0 : -1)},
                { "StarShardsSpent", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.StarShardsSpentAmount },
                { "StarShardsEarned", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.StarShardsSpentAmount + ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold}
            };

            ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(eventName, eventParameters);

            AnalyticsService.Instance.Flush();

            Debug.Log("===== Star Shards Per Area Analytics Flushed =====");
        }

        public void BattleEndedAnalytics(bool victory)
        {
            string eventName = "BattleEnded";

            // Demo builds use a separate event name, e.g. "BattleEndedDemo", and send only the
            // victory, character and package parameters.
            if (ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                eventName += "Demo";
            }

            Dictionary<string, object> eventParameters = new Dictionary<string, object>
            {
                { "BattleVictory", victory },
                { characterParameter, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName},
                { battlePackageParameter, GetBattlePackage()}
            };

            if (!ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                eventParameters.Add(areaIndexParameter, mapHandler.CurrentAreaIndex);
                eventParameters.Add(difficultyLevelParameter, GetDifficultyLevelString());
                eventParameters.Add("Anomaly", GetAnomalyLevel());
                eventParameters.Add("Astrea", GetAstreaLevel());
            }
            
            ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(eventName, eventParameters);

            // Only victories are flushed at once; losses stay in the SDK's buffer until a later
            // flush.
            if (victory)
            {
                AnalyticsService.Instance.Flush();

                Debug.Log("===== Battle Ended Analytics Flushed =====");
            }
        }

        public void PlayerLostHeartOnBattleAnalytics()
        {
            string eventName = "PlayerLostHeartBattle";

            if (ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                eventName += "Demo";
            }

            Dictionary<string, object> eventParameters = new Dictionary<string, object>
            {
                { characterParameter, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName},
                { battlePackageParameter, GetBattlePackage()}
            };

            if (!ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                eventParameters.Add(areaIndexParameter, mapHandler.CurrentAreaIndex);
                eventParameters.Add(difficultyLevelParameter, GetDifficultyLevelString());
                eventParameters.Add("Anomaly", GetAnomalyLevel());
                eventParameters.Add("Astrea", GetAstreaLevel());
            }

            ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(eventName, eventParameters);

            AnalyticsService.Instance.Flush();

            Debug.Log("===== Player Lost Heart On Battle Analytics Flushed =====");
        }

        public void ConsentGiven()
        {
            AnalyticsService.Instance.StartDataCollection();

            Debug.Log("===== Analytics Service Started Data Collection =====");
        }

        public void ConsentRefused()
        {
            AnalyticsService.Instance.StopDataCollection();

            Debug.Log("===== Analytics Service Stopped Data Collection =====");
        }

        public void EraseSaveButtonPressed(bool beforeDeleteFile)
        {
            // Called with true and a key present, it caches the agreement. Any other call writes
            // the cached value back, including true with no key, so it writes false if nothing was
            // cached.
            if (beforeDeleteFile && saveSystem.HasAgreementSaveKey())
            {
                agreementSave = saveSystem.LoadAgreement();
            }
            else
            {
                saveSystem.SaveAgreement(agreementSave);
            }
        }

        public int GetAnomalyLevel()
        {
            int anomalyLevel = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel;

            // A stored -1 is reported as 0, and the same holds for GetAstreaLevel.
            if (anomalyLevel == -1) anomalyLevel = 0;

            return anomalyLevel;
        }

        public int GetAstreaLevel()
        {
            int astreaLevel = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel;

            if (astreaLevel == -1) astreaLevel = 0;

            return astreaLevel;
        }

        public string GetDifficultyLevelString()
        {
            int anomalyLevel = GetAnomalyLevel();
            int astreaLevel = GetAstreaLevel();

            // Anomaly 2 and Astrea 0 give "An2/As0".
            return $"An{anomalyLevel}/As{astreaLevel}";
        }

        public string GetBattlePackage()
        {
            // Checks run in priority order: the Astrea second-phase flag wins over any custom
            // event setup, and special setups win over the node's own BattlePackage.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
            {
                return "AstreaSecondPhase";
            }
            else if (mapHandler.CurrentCustomEventSetup is MeissaBattleCustomEventSetup)
            {
                return "MeissaBattle";
            }
            else if (mapHandler.CurrentCustomEventSetup is CorruptedChestBattleCustomEventSetup)
            {
                return "CorruptedChest";
            }
            else
            {
                return mapHandler.CurrentNodeData.BattlePackage;
            }

        }

    }
}
