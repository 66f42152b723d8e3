/*
 * Builds the dice offer for a reward screen. GetReward seeds Random from the map only when no
 * earlier offer is held. It then runs an action, either right away or after the chest animation.
 * That action spawns the panel, draws dice through GetDice, raises OnDiceRewardsGenerated and
 * keeps the result in JustShuffledDiceData. While the panel still exists, a new GetReward keeps
 * that previous offer. GetDice can then drop it from the pools, so a reroll avoids the dice just
 * shown. GetDice filters the pools per tier, then draws either with a character/neutral split or
 * from one combined pool. The result passes through omen and run-modifier handlers. The name
 * filter RemoveCharactersAndChapterMutedDiceFromList is public and is also used by
 * RandomDiceReward.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using GalreNia.Events;
using GalreNia.Variables;
using Astrea.RunModifiers;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceReward", menuName = "Data/Rewards/DiceReward")]
    public class DiceReward : Reward
    {
        /// <summary>
        /// Runtime-only record of the last offer, used as an exclusion list for the next draw.
        /// </summary>
        [System.NonSerialized] public List<Dice> JustShuffledDiceData = new List<Dice>();
        public DiceTier[] DiceTiers => diceTiers;

        [Header("Dice Rewards")]
        [SerializeField] private DiceRewardSettings diceRewardSettings;
        [SerializeField] private DiceTier[] diceTiers;
        [SerializeField] private int amount;

        [SerializeField] private ListDiceEvent OnDiceRewardsGenerated;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private bool removeDotAtTheEnd;

        [Header("Dice Reward Panel")]
        [SerializeField] private GameObject diceRewardPanelPrefab;
        [SerializeField] private GameObjectReference diceRewardPanelReference;
        [SerializeField] private GameObjectReference chestRewardPropGameObjectReference;
        [SerializeField] private MapHandler mapHandler;



        public override string GetRewardName()
        {
            string localizedString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(rewardName);
            if (removeDotAtTheEnd)
            {
                // Applied only when removeDotAtTheEnd is set on the asset.
                localizedString = localizedString.RemoveLast();
            }

            return localizedString;
        }

        public override void GetReward()
        {
            Debug.Log("-----------------GET DICE REWARD-----------------");
            // No panel means a fresh reward, so the previous offer no longer excludes anything.
            // With a panel open, it is kept for the reroll.
            if (diceRewardPanelReference.value == null)
            {
                JustShuffledDiceData.Clear();
            }
            int fullMapSeed = mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount();
            // Seeding only on a fresh reward keeps a reroll from restarting the same random
            // sequence. For example: a first call seeds with S and draws, and a reroll with the
            // panel open skips seeding, so Random continues past S's first draws.
            if (JustShuffledDiceData.Count == 0)
            {
                RandomUtilities.SetUnityEngineRandomInitStateSeed(fullMapSeed);
            }
            // Wrapped in an action so the panel opening can be deferred until a chest animation
            // ends.
            Action openDiceRewardPanelAction = () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                Debug.Log("-----------------openDiceRewardPanelAction-----------------");
                SpawnDiceRewardPanel();
                // Rewards are never drawn in shop mode here, so the neutral cap is 2 and Forgotten
                // Knowledge can apply.
                List<Dice> diceList = GetDice(diceTiers, amount, false);
                OnDiceRewardsGenerated.Raise(diceList);
                // Reassigned after GetDice, which clears the old list at its end, so the stored
                // offer is exactly what was just raised.
                JustShuffledDiceData = diceList;
            };
            // The panel waits for the chest only when a chest prop is active and reward animations
            // are enabled. In every other case it opens immediately.
            if (chestRewardPropGameObjectReference.value != null)
            {
                if (chestRewardPropGameObjectReference.value.activeInHierarchy)
                {
                    if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
                    {
                        Debug.Log("-----------------chestRewardPropGameObjectReference.value != null && chestRewardPropGameObjectReference.value.activeInHierarchy-----------------");
                        chestRewardPropGameObjectReference.value.GetComponent<ChestRewardProp>()
                            .SetAfterAnimationAction(openDiceRewardPanelAction);
                    }
                    else
                    {
                        openDiceRewardPanelAction.Invoke();
                    }
                }
                else
                {
                    Debug.Log("-----------------chestRewardPropGameObjectReference.value != null && !chestRewardPropGameObjectReference.value.activeInHierarchy-----------------");
                    openDiceRewardPanelAction.Invoke();
                }
            }
            else
            {
                Debug.Log("-----------------chestRewardPropGameObjectReference.value == null");
                openDiceRewardPanelAction.Invoke();
            }
        }

        public void SpawnDiceRewardPanel()
        {
            // An existing panel is reused, which is how a reroll refreshes the same panel.
            if (diceRewardPanelReference.value == null)
            {
                diceRewardPanelReference.value = Instantiate(diceRewardPanelPrefab);
                diceRewardPanelReference.value.GetComponent<Canvas>().worldCamera = Camera.main;
            }
        }

        /// <summary>
        /// amount applies per tier: the percent-based path makes amount picks for each tier. The
        /// combined path adds up to amount. For example, two tiers with amount 3 give up to 6 dice.
        /// shop lowers the neutral cap to 1 and turns off the Forgotten Knowledge path.
        /// </summary>
        public List<Dice> GetDice(DiceTier[] diceTiers, int amount, bool shop)
        {
            List<Dice> diceList = new List<Dice>();
            // Declared outside the tier loop, so the neutral count and cap span all tiers.
            int neutralAmount = 0;
            ForgottenKnowledgeRunModifier forgottenKnowledgeRunModifier = ReferenceSingleton<RunModifiersManager>.Instance.ForgottenKnowledgeRunModifier;
            for (int i = 0; i < diceTiers.Length; i++)
            {
                List<Dice> anyDiceList = dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(diceTiers[i]).diceList.Duplicate();
                List<Dice> charDiceList = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(diceTiers[i]).diceList.Duplicate();
                // Dice from the previous offer are taken out of both pools before any pick.
                for (int j = 0; j < JustShuffledDiceData.Count; j++)
                {
                    anyDiceList.Remove(JustShuffledDiceData[j]);
                    charDiceList.Remove(JustShuffledDiceData[j]);
                }
                // The character pool also gets the character and blessing name filters, while the
                // any-character pool gets only chapter muting.
                RemoveCharactersAndChapterMutedDiceFromList(charDiceList);
                RemoveChapterMutedDiceFromList(anyDiceList);
                if (diceRewardSettings.PercentBasedDiceReward)
                {
                    for (int k = 0; k < amount; k++)
                    {
                        Dice dicePicked;
                        // The local functions share dicePicked, both pools, diceList and
                        // neutralAmount with the loop.
                        void AddCharDiceToDiceList()
                        {
                            // With the character pool empty, the pick falls back to the
                            // any-character pool. That fallback does not count toward
                            // neutralAmount.
                            if (charDiceList.Count == 0)
                            {
                                dicePicked = anyDiceList.PopRandom();
                                // If the picked die is already in the offer, one more pick is
                                // drawn. The check runs only once.
                                if (diceList.Contains(dicePicked))
                                {
                                    anyDiceList.Remove(dicePicked);
                                    dicePicked = anyDiceList.PopRandom();
                                }

                                diceList.Add(dicePicked);
                                return;
                            }

                            dicePicked = charDiceList.PopRandom();
                            if (diceList.Contains(dicePicked))
                            {
                                charDiceList.Remove(dicePicked);
                                dicePicked = charDiceList.PopRandom();
                            }

                            diceList.Add(dicePicked);
                        }

                        void AddNeutralDiceToDiceList(bool ignoreNeutralAmountToCheck)
                        {
                            // Neutral cap is 1 in the shop and 2 otherwise; once reached, further
                            // neutral picks come from the character pool instead while it has dice.
                            int neutralToCheckAmount = shop ? 1 : 2;
                            // ignoreNeutralAmountToCheck lets the Forgotten Knowledge path skip
                            // the cap. The cap also does not apply once the character pool is
                            // empty.
                            if (neutralAmount == neutralToCheckAmount && !ignoreNeutralAmountToCheck && charDiceList.Count > 0)
                            {
                                dicePicked = charDiceList.PopRandom();
                                if (diceList.Contains(dicePicked))
                                {
                                    charDiceList.Remove(dicePicked);
                                    dicePicked = charDiceList.PopRandom();
                                }

                                diceList.Add(dicePicked);
                                return;
                            }

                            dicePicked = anyDiceList.PopRandom();
                            if (diceList.Contains(dicePicked))
                            {
                                anyDiceList.Remove(dicePicked);
                                dicePicked = anyDiceList.PopRandom();
                            }

                            diceList.Add(dicePicked);
                            // Only picks from the any-character pool count as neutral.
                            neutralAmount++;
                        }

                        // Outside the shop, Forgotten Knowledge replaces the random split. Picks
                        // are neutral until neutralAmount equals GetNeutralAmount, then character
                        // picks follow. For example, with a value of 1 and amount 3, the first
                        // pick is neutral and the next two are character dice.
                        if (!shop && forgottenKnowledgeRunModifier != null)
                        {
                            if (forgottenKnowledgeRunModifier.GetNeutralAmount() == neutralAmount)
                            {
                                AddCharDiceToDiceList();
                            }
                            else
                            {
                                AddNeutralDiceToDiceList(true);
                            }
                        }
                        else
                        {
                            // Each pick is a character die with SpecificCharDicePercentage chance,
                            // or else a neutral die under the cap. For example, outside the shop,
                            // after two neutral picks a further neutral roll takes from the
                            // character pool while it has dice.
                            if (RandomUtilities.RandomChanceWithSeed(diceRewardSettings.SpecificCharDicePercentage))
                            {
                                AddCharDiceToDiceList();
                            }
                            else
                            {
                                AddNeutralDiceToDiceList(false);
                            }
                        }
                    }
                }
                else
                {
                    // Without percent-based rewards, both pools are combined and amount dice are
                    // drawn at random from the result.
                    List<Dice> tierDiceList = new List<Dice>(anyDiceList);
                    tierDiceList.AddRange(charDiceList);
                    // Stops early when the combined pool runs out, so fewer than amount dice can
                    // be added.
                    for (int k = 0; k < amount && tierDiceList.Count > 0; k++)
                    {
                        diceList.Add(tierDiceList.PopRandom());
                    }
                }
            }
            // The exclusion list is cleared here, so it affects only this one draw.
            JustShuffledDiceData.Clear();
            // Modifiers run after all tiers, so they see the full offer.
            diceList = ReferenceSingleton<MiscOmensHandler>.Instance.GetModifiedDiceOmenActions(diceList);
            diceList = ReferenceSingleton<RunModifiersManager>.Instance.GetModifiedDiceRunModifier(diceList);
            return diceList;
        }


        /// <summary>
        /// Removes dice by substring of DiceName. For the character named Austra at level 1 or
        /// lower in the first area, three names are removed. Certain blessings remove their listed
        /// names. Concentration goes only with the Contemplation blessing and without the Fervorous
        /// one. Chapter muting is applied last.
        /// </summary>
        public void RemoveCharactersAndChapterMutedDiceFromList(List<Dice> diceList)
        {
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.name == "Austra" && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel() <= 1 && mapHandler.CurrentAreaIndex == 0)
            {
                diceList.RemoveAll(die =>
                {
                    return die.DiceName.Contains("Brilliance");
                });
                diceList.RemoveAll(die =>
                {
                    return die.DiceName.Contains("Confuse");
                });
                diceList.RemoveAll(die =>
                {
                    return die.DiceName.Contains("Aerial Needle");
                });
            }

            if (ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.PlayerHasBlessing(
                "ArtisanStaffOmenData"))
            {
                diceList.RemoveAll(die =>
                {
                    return die.DiceName.Contains("Boosted Army");
                });
                diceList.RemoveAll(die =>
                {
                    return die.DiceName.Contains("Sparkling Repair");
                });
            }

            if (ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.PlayerHasBlessing(
                "ContemplationSarcophagusOmenData"))
            {
                diceList.RemoveAll(die =>
                {
                    return die.DiceName.Contains("Inner Warmth");
                });
                if (!ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.PlayerHasBlessing(
                    "FervorousSundialOmenData"))
                {
                    diceList.RemoveAll(die => { return die.DiceName.Contains("Concentration"); });
                }
            }
            RemoveChapterMutedDiceFromList(diceList);
        }

        private void RemoveChapterMutedDiceFromList(List<Dice> diceList)
        {
            // While the draft run modifier's chosen pool is active, chapter muting is skipped
            // entirely.
            if (ReferenceSingleton<RunModifiersManager>.Instance.DraftDiceRunModifier &&
                ReferenceSingleton<RunModifiersManager>.Instance.DraftDiceRunModifier.IsTheChosenPool)
            {
                return;
            }
            diceList.RemoveAll(die =>
            {
                // Every entry must be a PlayerDice, since a failed cast leaves null and the
                // ChapterMute read would throw.
                PlayerDice playerDice = die as PlayerDice;
                // On Astrea's Heart, dice muted for chapter 3 are removed. Otherwise a die goes
                // when muted for area index + 1, so area 0 checks chapter 1.
                if (mapHandler.IsOnAstreasHeart && playerDice.ChapterMute.Contains(3))
                {
                    return true;
                }
                return playerDice.ChapterMute.Contains(mapHandler.CurrentAreaIndex + 1);
            });
        }

    }
}
