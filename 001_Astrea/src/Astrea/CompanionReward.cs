using GalreNia.Events;
using GalreNia.Variables;
using Astrea.RunModifiers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Companion Reward class used for selecting companions as rewards for different situations.
    /// E.g. Event Choices, battles, etc...
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionReward", menuName = "Data/Rewards/CompanionReward", order = 0)]
    public class CompanionReward : Reward
    {
        [Header("Companion Reward")]

        [SerializeField] private CompanionsTierListsList companionsTierListsList;
        [SerializeField] private ListRuntimeCompanionEvent OnRuntimeCompanionRewardsGenerated;

        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private int companionRewardAmount;
        [SerializeField] private GameObject companionRewardPanelPrefab;
        [SerializeField] private GameObjectReference companionRewardPanelReference;
        [SerializeField] private CompanionRarity companionRarity;

        [SerializeField] private IntReference companionLevelRewardIntReference;
        [SerializeField] private CompanionRewardStartingEffect companionRewardStartingEffect;

        [NonSerialized] public List<CompanionData> JustShuffledCompanionData = new List<CompanionData>();

        [SerializeField] private MapHandler mapHandler;

        /// <summary>
        /// Generates the CompanionRewardPanel, if it doesn't exist already, and then it sets the companion rewards on it.
        /// </summary>
        public override void GetReward()
        {
            void GenerateCompanionRewardPanel()
            {
                JustShuffledCompanionData.Clear();

                companionRewardPanelReference.value = Instantiate(companionRewardPanelPrefab);
                companionRewardPanelReference.value.GetComponent<Canvas>().worldCamera = Camera.main;
            }

            // True when the panel is missing; only then is a new
            // panel built and the shuffle history cleared.
            bool isCompanionRewardPanelMissing = companionRewardPanelReference.value == null;
            if (isCompanionRewardPanelMissing)
                GenerateCompanionRewardPanel();

            int seed = mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount();
            // An empty history means this is the first draw for the panel, so the seed from map
            // progress and clearing reward count is applied; later draws on the same panel
            // continue the random sequence instead of repeating it.
            bool isFirstDrawForPanel = JustShuffledCompanionData.Count == 0;
            if (isFirstDrawForPanel)
                RandomUtilities.SetUnityEngineRandomInitStateSeed(seed);

            List<RuntimeCompanion> runtimeCompanions = GetRuntimeCompanions(companionRewardAmount, false);
            OnRuntimeCompanionRewardsGenerated.Raise(runtimeCompanions);

            // Recorded after the draw so the next call to GetCompanionDatas can exclude these
            // companions.
            for (int i = 0; i < runtimeCompanions.Count; i++)
                JustShuffledCompanionData.Add(runtimeCompanions[i].CompanionData);
        }

        /// <summary>
        /// Returns a list with X amount of companions that will be used as options when getting this reward. 
        /// Besides the companions this considers the player's current companions, the player's current character running or not, the available companions specific to the character, etc...
        /// It means this doesn't just generate a random list, there are a lot of logic and both static and runtime datas involved to generate this list.
        /// </summary>
        /// <param name="companionAmount">The amount of random companions to include in this list.</param>
        /// <returns>A list containing a specific amount of companions.</returns>
        public List<RuntimeCompanion> GetRuntimeCompanions(int companionAmount, bool higherLevelCompanion)
        {
            List<CompanionData> companionDatas = GetCompanionDatas(companionAmount);
            List<RuntimeCompanion> runtimeCompanions = new List<RuntimeCompanion>();

            var companionRewardLevel = GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(higherLevelCompanion);

            for (int i = 0; i < companionDatas.Count; i++)
            {
                List<StartingEffect> startingEffects = new List<StartingEffect>();
                // The reward level indexes the companion's level table, so every companion data
                // must define levels up to 4.
                var companionLevelStartingEffects = companionDatas[i].GetCompanionLevels()[companionRewardLevel].StartingEffects;
                for (int j = 0; j < companionLevelStartingEffects.Length; j++)
                    startingEffects.Add(companionLevelStartingEffects[j]);

                // Run modifiers, omens and one random reward effect go into a separate list from
                // the level's own starting effects.
                List<StartingEffect> modifiedStartingEffects = new List<StartingEffect>();
                var startingEffectRunModifiersList = ReferenceSingleton<RunModifiersManager>.Instance.SentinelStartingEffectsRunModifiers;
                for (int j = 0; j < startingEffectRunModifiersList.Count; j++)
                    modifiedStartingEffects.Add(startingEffectRunModifiersList[j]);

                var startingEffectOmenList = ReferenceSingleton<MiscOmensHandler>.Instance.SentinelStartingEffectOmenList;
                for (int j = 0; j < startingEffectOmenList.Count; j++)
                    modifiedStartingEffects.Add(startingEffectOmenList[j]);

                // Indexed by the same level, so this asset also needs an entry for each level from
                // 0 to 4. An empty entry adds no bonus effect.
                var startingEffectRewards = companionRewardStartingEffect.CompanionRewardStartingEffects[companionRewardLevel].StartingEffects;
                if (startingEffectRewards.Length != 0)
                    modifiedStartingEffects.Add(startingEffectRewards.PickRandom());

                runtimeCompanions.Add(new RuntimeCompanion(companionDatas[i], companionRewardLevel, startingEffects, modifiedStartingEffects));
            }
            return runtimeCompanions;
        }

        /// <summary>
        /// Gets a list containing the companions currently available as options.
        /// </summary>
        /// <param name="amount">The amount of random companions to include in this list.</param>
        private List<CompanionData> GetCompanionDatas(int amount)
        {
            CompanionRarityTier companionRarityTier = companionRarity.GetCompanionRarityTier();

            // A duplicate is taken so that the removals below do not alter the tier list asset.
            List<CompanionData> possibleCompanions = companionsTierListsList.GetCompanionsTierListCompanionDatas(companionRarityTier).Duplicate();

            CheckRemoveSentinelsFromList(possibleCompanions);

            //We need this to prevent the same Companion Datas to appear when getting a reward multiple times in the same clearing reward.
            possibleCompanions.RemoveAll(companion => JustShuffledCompanionData.Contains(companion));
            // Cleared here because GetReward refills it with the companions just drawn.
            JustShuffledCompanionData.Clear();

            // Fewer candidates than requested may remain after filtering; the result then depends
            // on how PickRandom handles a short list.
            return possibleCompanions.PickRandom(amount, true);
        }

        /// <summary>
        /// Checks whether to remove some companions from the list or not depending on some criterias.
        /// </summary>
        /// <param name="possibleCompanions">The list of companions to remove companions from, if some criterias are met.</param>
        public void CheckRemoveSentinelsFromList(List<CompanionData> possibleCompanions)
        {
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
                possibleCompanions.RemoveAll(companion => companion.IsNewModdedCompanion());

            //We cant have the same companion multiple times
            possibleCompanions.RemoveAll(companion => currentCompanions.PlayerHasCompanion(companion));

           

            //We need this to present companion bound to the current character, or any character, depending if this is an initial or non initial reward. We could have used two different CompanionReward assets... but that is not as foolproof IMO than this solution.
            possibleCompanions.RemoveAll(companion => companion.Character != ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AnyCharacter && companion.Character != ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);

            //Can't be a companion that the game can't give directly as a reward, like the Sentinel Initial Reward, for example.
            possibleCompanions.RemoveAll(companion => companion.CantBePickedAsReward);

            // At character level 0 or 1 these two IDs are excluded. Spaces are stripped before
            // comparing, so "Unknown Device" also matches.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel() <= 1)
            {
                possibleCompanions.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "UnknownDevice");
                possibleCompanions.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "HaywireThopter");
            }
        }

        public int GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(bool higherLevelCompanion)
        {
            // The larger of the progress-based level and the roster-based level wins. For example,
            // 5 visits gives 2, a roster result of 1 gives 1, and the reward level is 2.
            int companionRewardLevel = Mathf.Max(GetSentinelShopRewardTimesVisitedBasedRewardLevel(), GetCompanionBasedRewardLevel(higherLevelCompanion));

            // Side effect: the shared reference is updated on every call, including each call from
            // GetReward.
            companionLevelRewardIntReference.SetValue(companionRewardLevel);

            return companionRewardLevel;
        }

        private int GetCompanionBasedRewardLevel(bool higherLevelCompanion)
        {
            int companionRewardLevel = -1;
            // With exactly one companion the roster-based level is 0, whatever
            // higherLevelCompanion is.
            if (currentCompanions.RuntimeCompanions.Count == 1)
                companionRewardLevel = 0;
            else if (higherLevelCompanion)
            {
                // For example, an empty roster gives 0; a highest level of 2 gives 3; a highest
                // level of 4 gives 5, clamped to 4.
                int highestCompanionLevel = -1;//set to -1, otherwise if all companions are normal (level 0) then we would hit some issues

                for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                {
                    int currentLevel = currentCompanions.RuntimeCompanions[i].CompanionLevel;
                    if (currentLevel > highestCompanionLevel)
                        highestCompanionLevel = currentLevel;
                }

                companionRewardLevel = highestCompanionLevel + 1;
                companionRewardLevel = Mathf.Clamp(companionRewardLevel, 0, 4);
            }
            else
            {
                // This branch moves one step above the weakest companion, capped by the starting
                // value of 3. For example, levels {1, 4} give 2, and levels {4, 4} give 4.
                int lowestCompanionLevel = 3;//set to 3, otherwise if all companions are godlike (level 4) then we would hit some issues

                // With zero companions the level becomes 0.
                if (currentCompanions.RuntimeCompanions.Count <= 1)
                    lowestCompanionLevel = -1;
                else
                    for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                    {
                        int currentLevel = currentCompanions.RuntimeCompanions[i].CompanionLevel;
                        if (currentLevel < lowestCompanionLevel)
                            lowestCompanionLevel = currentLevel;
                    }

                companionRewardLevel = lowestCompanionLevel + 1;
                companionRewardLevel = Mathf.Clamp(companionRewardLevel, 0, 4);
            }

            return companionRewardLevel;
        }

        private int GetSentinelShopRewardTimesVisitedBasedRewardLevel()
        {
            // Visits 0 and 1 give 0, 2 and 3 give 1, up to a cap of 4 from 8 visits onward.
            return Mathf.Min(Mathf.FloorToInt(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SentinelShopOrRewardTimesVisitedCounter / 2f), 4);//It will always be between 0 and 4 and  goes up after each second time you visit the shop or get a companion reward
        }
    }
}
