/*
 * Shows the final victory text and, in the same call, grants achievements and progression for the
 * finished run. Initialize picks a localization key by whether the map is on Astrea's heart, then
 * checks achievements in three tiers. Heart-only checks also credit score XP, unlock the current
 * character's hero achievement and send first-win analytics. A second tier applies on the heart or
 * in the Ground Zero area, and the last tier runs on every call. Thresholds come from each
 * achievement's AchievementVariableAmount, compared against run data, companions, omens and the
 * full dice pool.
 */
using GalreNia;
using System.Collections.Generic;
using TMPro;
using Unity.Services.Analytics;
using UnityEngine;

namespace Astrea
{
    public class FinalVictoryPanel : MonoBehaviour
    {
        /// <summary>
        /// Localization keys: the first is used when the map is not on the heart, the second when
        /// it is.
        /// </summary>
        const string astreasHeartReachedID = "AstreasHeartReached";
        const string astreaPurifiedID = "AstreaPurified";

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI finalVictoryText;
        [SerializeField] private MapHandler mapHandler;

        [Header("Progression")]
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private PlayerScoreXPData playerScoreXPData;

        [Header("Unbeatable Achievement")]
        [SerializeField] private AchievementData unbeatableAchievementData;

        [Header("Artificer Achievement")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private AchievementData artificerAchievementData;

        [Header("Sentinel Phobic AchievementData")]
        [SerializeField] private AchievementData sentinelPhobicAchievementData;

        [Header("Blessing Related Achievement")]
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] private AchievementData favoredbytheCosmosAchievementData;
        [SerializeField] private AchievementData skepticalAchievementData;

        [Header("Astrarium Size Achievements")]
        [SerializeField] private PlayerDiceInventoryData allDicePool;
        [SerializeField] private AchievementData pocketAstrariumAchievementData;
        [SerializeField] private AchievementData astrariumofHoldingAchievementData;

        [Header("Unepic Hero Achievement")]
        [SerializeField] private AchievementData unepicHeroAchievementData;
        [SerializeField] private DiceTier epicDiceTier;

        [Header("Dice Specialist Achievement")]
        [SerializeField] private AchievementData diceSpecialistAchievementData;
        [SerializeField] private DiceTier starterDiceTier;

        [Header("Astrea's Saviors Achievement")]
        [SerializeField] private AchievementData astreasSaviorsAchievementData;

        [Header("Anomaly Level Achievements")]
        [SerializeField] private AchievementData anomalyControlAchievementData;
        [SerializeField] private AchievementData anomalyMasterAchievementData;

        [Header("Astrea Level Achievements")]
        [SerializeField] private AchievementData purificationAvatarAchievementData;

        [Header("Analytics")]
        [SerializeField] private TimerStatistics totalPlaytime;
        [SerializeField] private SaveSystem saveSystem;
        

        public void Initialize() 
        {
            string localizedString = mapHandler.IsOnAstreasHeart ? astreaPurifiedID : astreasHeartReachedID;
            finalVictoryText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(localizedString),true);

            FinalVictoryAchievementsAndProgression();
        }

        private void FinalVictoryAchievementsAndProgression()
        {
            if (mapHandler.IsOnAstreasHeart)
            {
                // Ends one activity as completed and sets another back to not started, then
                // credits the second-phase win to score XP.
                Debug.Log("[KF Activity] Found Astrea Heart");
                // Conseguir el logro de victoria.
                Ralleno.PS5ActivitiesSinglePlayerStateManager.SetActivityState("Astrea", false, Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.Ended, Ralleno.PS5ActivitiesHelper.PS5ActivityOutcome.Completed);
                Ralleno.PS5ActivitiesSinglePlayerStateManager.SetActivityState("DailyRun", true, Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.NotStarted, Ralleno.PS5ActivitiesHelper.PS5ActivityOutcome.Completed);
                playerScoreXPData.AstreaSecondPhaseBattleWon();

                // Astrea of Dawn or First time Cellarius defeating Astrea
                if (!ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.HeroAchievementData.IsUnlocked())
                {
                    // The hero achievement belongs to the current character, and the first-win
                    // analytics run only on the call that unlocks it, so they fire at most once
                    // while it stays unlocked.
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.HeroAchievementData.Unlock();
                    FirstTimePlayerDefeatedAstreaWithCharacterAnalytics();
                }

                // Astrea's saviors
                if (!astreasSaviorsAchievementData.IsUnlocked() && playerProgressionData.AllCharactersDefeatedAstrea())
                {
                    // Requires both that the achievement is still locked and that
                    // AllCharactersDefeatedAstrea returns true.
                    astreasSaviorsAchievementData.Unlock();
                }

                // Astrea Level Purification Avatar
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel >= purificationAvatarAchievementData.AchievementVariableAmount)
                {
                    // Reaching the threshold is enough; for example, a run Astrea level of 3
                    // against a threshold of 3 unlocks it.
                    purificationAvatarAchievementData.Unlock();
                }
            }

            // Casting Area.GroundZero to int lets it be compared with CurrentAreaIndex; the
            // anomaly achievements need Ground Zero or the heart.
            if (mapHandler.CurrentAreaIndex == (int)Area.GroundZero || mapHandler.IsOnAstreasHeart)
            {
                // Anomaly Level Achievements
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel >= anomalyControlAchievementData.AchievementVariableAmount)
                {
                    // The two thresholds are checked independently: with control at 2 and master
                    // at 4, anomaly level 4 unlocks both and level 3 unlocks only control.
                    anomalyControlAchievementData.Unlock();
                }

                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel >= anomalyMasterAchievementData.AchievementVariableAmount)
                {
                    anomalyMasterAchievementData.Unlock();
                }
            }

            // Unbeatable
            if (playerScoreXPData.HeartsLostOnBattleCounter == 0)
            {
                // Requires HeartsLostOnBattleCounter to be exactly zero.
                unbeatableAchievementData.Unlock();
            }

            // Artificer
            if (currentCompanions.IsAllCompanionsOnMaxLevelAndHasTwoCompanions())
            {
                artificerAchievementData.Unlock();
            }

            // Sentinel Phobic
            if (currentCompanions.RuntimeCompanions.Count == 0)
            {
                // Requires that no runtime companions remain at the end.
                sentinelPhobicAchievementData.Unlock();
            }

            if (playerCurrentOmens.RuntimeOmens.Count >= favoredbytheCosmosAchievementData.AchievementVariableAmount)
            {
                // For example, 5 omens against a threshold of 5 unlocks it.
                favoredbytheCosmosAchievementData.Unlock();
            }

            // The checks work on a copy, so removing starters leaves the player's omens untouched.
            // For example, [starter, X] leaves [X] with count 1 and no unlock. A list of only
            // starters, or no omens at all, leaves 0 and unlocks it.
            List<RuntimeOmenData> runtimeOmensDuplicated = playerCurrentOmens.RuntimeOmens.Duplicate();
            runtimeOmensDuplicated.RemoveAll(runtimeOmen => runtimeOmen.OmenData.IsStarter);
            if (runtimeOmensDuplicated.Count == 0)
            {
                skepticalAchievementData.Unlock();
            }

            // Pocket Astrarium or Astrarium of Holding
            if ((!pocketAstrariumAchievementData.IsUnlocked() || !astrariumofHoldingAchievementData.IsUnlocked()))
            {
                // The dice are counted only while at least one of the two is still locked, and
                // both tests run. For example, with a pocket threshold of 10 and a holding
                // threshold of 40, a pool of 10 dice unlocks only pocket.
                int allPoolDiceAmount = allDicePool.GetDicesAmount();
                if (allPoolDiceAmount <= pocketAstrariumAchievementData.AchievementVariableAmount)
                {
                    pocketAstrariumAchievementData.Unlock();
                }
                if (allPoolDiceAmount >= astrariumofHoldingAchievementData.AchievementVariableAmount)
                {
                    astrariumofHoldingAchievementData.Unlock();
                }
            }

            // Unepic Hero
            if (!unepicHeroAchievementData.IsUnlocked())
            {
                // Requires zero dice of the epic tier anywhere in the whole pool.
                if (allDicePool.GetDiceAmountFromSpecificTier(epicDiceTier) == 0)
                {
                    unepicHeroAchievementData.Unlock();
                }
            }

            // Dice Specialist
            if (!diceSpecialistAchievementData.IsUnlocked())
            {
                // The starter tier is removed before counting. For example, [starter, rare]
                // becomes [rare] with count 1 and unlocks, while [starter, rare, epic] leaves 2
                // and does not.
                List<DiceTier> allDiceTiersInInventory = allDicePool.GetDifferentDiceTierList();
                allDiceTiersInInventory.Remove(starterDiceTier);

                if (allDiceTiersInInventory.Count <= 1)
                {
                    diceSpecialistAchievementData.Unlock();
                }
            }
        }

        /// <summary>
        /// Returns early unless an agreement save key exists and LoadAgreement returns true. It
        /// sends only while IsAstreaLevelTwoUnlockedOnMoonie is false.
        /// </summary>
        private void FirstTimePlayerDefeatedAstreaWithCharacterAnalytics()
        {
                if (!saveSystem.HasAgreementSaveKey())
                {
                    return;
                }

                if (!saveSystem.LoadAgreement())
                {
                    return;
                }

                if (!saveSystem.IsAstreaLevelTwoUnlockedOnMoonie())
                {
                    string eventName = "FirstTimePlayerDefeatedAstreaWithCharacter";
                    // totalPlaytime is loaded twice into the same data field, first with the
                    // character name and later with no argument. Each time is read right after its
                    // load, before the next load replaces it.
                    totalPlaytime.LoadStatisticsData(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
                    float time = totalPlaytime.data.value;

                    // Player defeated astrea with a character for the first time.
                    Dictionary<string, object> eventParams = new Dictionary<string, object>()
                    {
                        { "Character" , ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName }
                        , { "FirstTimePlayerDefeatedAstreaWithCharacterTime" ,  time},
                        {"CharacterLevel", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel() }
                    };

                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(eventName, eventParams);


                    string eventName2 = "FirstTimePlayerDefeatedAstrea";
                    totalPlaytime.LoadStatisticsData();
                    float time2 = totalPlaytime.data.value;


                    // Player defeated astrea with a new character for the first time.
                    Dictionary<string, object> eventParams2 = new Dictionary<string, object>()
                    {
                        { "Character" , ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName }
                        , { "FirstTimePlayerDefeatedAstreaTime" ,  time2}
                    };


                    // The second event carries only the character name and the overall playtime.
                    // After both events are recorded, AnalyticsService.Flush sends the queued
                    // events right away.
                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(eventName2, eventParams2);



                    // Sending the analytics imediately.
                    AnalyticsService.Instance.Flush();

                    Debug.Log("===== First Time Defeated Astrea Analytics Flushed =====");
                }
        }
    }
}
