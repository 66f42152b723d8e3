/*
 * Builds the omen choices for a reward and sends them to the choice panel through
 * OnOmenRewardsGenerated. The choices come from one of three sources: a single fixed omen, a fixed
 * list, or a random draw from the current character's unlocked pool. GetReward picks the path and
 * spawns the panel prefab once into a shared reference. On a first random roll it waits for the
 * telescope animation before drawing. JustShuffledOmenData links the calls: GetReward stores each
 * roll there, and GetOmens excludes it from the next roll and reseeds only while it is empty. The
 * panel clears it when the reward ends, so a shuffle gives different omens while a first roll
 * repeats from the map seed.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenReward", menuName = "Data/Rewards/OmenReward", order = 0)]
    public class OmenReward : Reward
    {
        [Header("Omen Reward")]
        [SerializeField] private OmenTier        omenTier;
        [SerializeField] private OmensListsList  omensListsList;
        [SerializeField] private ListOmenDataEvent OnOmenRewardsGenerated;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;

        [SerializeField] private int         omenRewardAmount;
        [SerializeField] private GameObject  omenRewardPanelPrefab;
        [SerializeField] private GameObjectReference omenRewardPanelReference; // Panel de eleccion de omen

        [SerializeField] private GameObjectReference telescopeRewardPropGameObjectReference;
        [SerializeField] private MapHandler          mapHandler;


        [SerializeField]         private bool        nonSkippableOmen;
        [SerializeField, ShowIf(nameof(nonSkippableOmen))] private VoidEvent OnNonSkippableOmen;
        
        [SerializeField]         private bool        specificOmenReward;
        [SerializeField, ShowIf(nameof(specificOmenReward))] private OmenData specificOmenDataReward;
        [SerializeField, ShowIf(nameof(specificOmenReward))] private bool dontUseOmenRewardPanel;
        [SerializeField, ShowIf(nameof(dontUseOmenRewardPanel))] private OmenDataEvent OnOmenRewardChosenEvent;
        [SerializeField]         private bool        enableSpecificOmenRewardList;
        [SerializeField, ShowIf(nameof(enableSpecificOmenRewardList))] private List<OmenData> specificOmenRewardList = new();
        [SerializeField]         private bool        meissaBattle;

        /// <summary>
        /// Runtime-only memory of the last roll. GetReward fills it, and GetOmens reads it to
        /// exclude those omens and to decide whether to reseed. GetOmens, CheckJustShuffledOmen and
        /// the panel's EndRewardState all clear it.
        /// </summary>
        [NonSerialized]
        public  List<OmenData>     JustShuffledOmenData = new ();
        /// <summary>
        /// Treats rewardName as a localization key, where the base class returns it unchanged.
        /// </summary>
        public override string GetRewardName()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(rewardName);
        }
        
        public override void GetReward()
        {
            // A single fixed omen, either granted directly with no panel or shown alone in the
            // panel.
            if (specificOmenReward)
            {
                if (dontUseOmenRewardPanel)
                {
                    // The direct grant bypasses the panel, so the omen is marked discovered here;
                    // on the panel path OnOmenRewardsGenerated does that instead.
                    OnOmenRewardChosenEvent.Raise(specificOmenDataReward);
                    omensListsList.BlessingDiscovered(specificOmenDataReward);
                    return;
                }
                
                CheckIfOmenRewardsPanelSpawned();

                List<OmenData> omenDatas = new List<OmenData>();
                omenDatas.Add(specificOmenDataReward);
                
                // Raised before the list, so the panel's nonSkippableOmen flag is already set when
                // its buttons are prepared.
                if (nonSkippableOmen)
                {
                    OnNonSkippableOmen.Raise();
                }
                
                OnOmenRewardsGenerated.Raise(omenDatas);
                return;
            }
            // Fixed list from the asset. With meissaBattle, one random roll is inserted at index
            // 1, which needs at least one entry in the list. That roll can add up to two omens,
            // because GetOmens returns its whole pool when fewer than three remain.
            if (enableSpecificOmenRewardList)
            {
                // Drops shuffle memory left over when the panel reference is empty, so GetOmens
                // reseeds.
                CheckJustShuffledOmen();

                CheckIfOmenRewardsPanelSpawned();

                List<OmenData> toReturn = new List<OmenData>();
                toReturn.AddRange(specificOmenRewardList);
                if (meissaBattle)
                {
                    toReturn.InsertRange(1, GetOmens(1));
                }
                OnOmenRewardsGenerated.Raise(toReturn);
                return;
            }

            CheckJustShuffledOmen();

            // Shared by the delayed first roll and the immediate shuffle roll; it keeps the rolled
            // list so the next shuffle can exclude it.
            Action omenRewardGeneratedAction = () =>
                                               {
                                                   CheckIfOmenRewardsPanelSpawned();
                                                   List<OmenData> omenDatas = GetOmens(omenRewardAmount);
                                                   OnOmenRewardsGenerated.Raise(omenDatas);
                                                   JustShuffledOmenData = omenDatas;

                                                   if (nonSkippableOmen)
                                                   {
                                                       OnNonSkippableOmen.Raise();
                                                   }
                                               };
            
            // Empty memory means a first roll. It waits 3.8 s when the telescope prop is active
            // and reward animations are enabled, otherwise 0.2 s. Non-empty memory means a shuffle
            // from the open panel, which runs at once.
            if (JustShuffledOmenData.Count == 0)
            {
                float delay = 0.2f;
                if (telescopeRewardPropGameObjectReference.value)
                {
                    
                    if (telescopeRewardPropGameObjectReference.value.activeInHierarchy)
                    {
                        if (ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
                        {
                            delay = 0.2f;
                        }
                        else
                        {
                            delay = 3.8f;
                        }
                    }
                    else
                    {
                        delay = 0.2f;
                    }
                }
                else
                {
                    delay = 0.2f;
                }
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delay, () => omenRewardGeneratedAction.Invoke());
            }
            else
            {
                omenRewardGeneratedAction.Invoke();
            }
        }

        /// <summary>
        /// Instantiates the panel only while the shared reference is empty and gives its Canvas the
        /// main camera; later calls reuse the same panel.
        /// </summary>
        private void CheckIfOmenRewardsPanelSpawned()
        {
            if (omenRewardPanelReference.value == null)
            {
                omenRewardPanelReference.value = Instantiate(omenRewardPanelPrefab);
                omenRewardPanelReference.value.GetComponent<Canvas>().worldCamera = Camera.main;
            }
        }

        /// <summary>
        /// Reseeds UnityEngine.Random from the map seed only on a first roll, so the same clearing
        /// yields the same omens again. Shuffles continue the current random sequence instead.
        /// </summary>
        private void SetSeed()
        {
            if (JustShuffledOmenData.Count == 0)
            {
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount());
            }
        }

        private void CheckJustShuffledOmen()
        {
            if (omenRewardPanelReference.value == null)
            {
                JustShuffledOmenData.Clear();
            }
        }

        /// <summary>
        /// Narrows the tier pool through a chain of filters, then draws from what is left. The tier
        /// is replaced when the run modifier supplies one.
        /// </summary>
        public List<OmenData> GetOmens(int omensAmount)
        {
            SetSeed();
            
            OmenTier omenTierToUse = omenTier;
            if (ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.ReplaceBlessingsRunModifierOmenTier != null)
            {
                omenTierToUse = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.ReplaceBlessingsRunModifierOmenTier;
            }

            List<OmenData> omenDatas = omensListsList.GetCurrentCharacterUnlockedOmenTierOmenDataList(omenTierToUse).omenDatas.Duplicate();
            
            // Remove drops only the first match for each owned omen.
            for (int i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
            {
                omenDatas.Remove(playerCurrentOmens.RuntimeOmens[i].OmenData);
            }

            // The last roll is excluded only when more than three candidates remain. For example,
            // 8 candidates minus the 3 last shown leaves 5; with 3 or fewer candidates, repeats
            // stay allowed.
            if (omenDatas.Count > 3)
            {
                for (int i = 0; i < JustShuffledOmenData.Count; i++)
                {
                    omenDatas.Remove(JustShuffledOmenData[i]);
                }
            }
            
            // ChapterMute is compared with CurrentAreaIndex + 1, so area index 1 mutes omens
            // listing 2. On Astrea's Heart, omens listing 3 are muted as well.
            omenDatas.RemoveAll(omen =>
                                {
                                    return (mapHandler.IsOnAstreasHeart && omen.ChapterMute.Contains(3)) || omen.ChapterMute.Contains(mapHandler.CurrentAreaIndex + 1);
                                });


            // Removes at most one ArtisanStaffOmenData when there are no companions. The break
            // stops the forward loop right after the list shifts.
            for (int i = 0; i < omenDatas.Count; i++)
            {
                if (omenDatas[i] is ArtisanStaffOmenData && ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.RuntimeCompanions.Count == 0)
                {
                    omenDatas.Remove(omenDatas[i]);
                    break;
                }
            }

            // Runs backwards so removing index i does not shift the lower indices still to be
            // visited. AddRune omens go when GetEmptyIndex returns -1, and ReplaceAllRunes-only
            // omens stay. Any other rune omen goes when GetSpecificRuneIndex returns -1.
            for (int i = omenDatas.Count - 1; i >= 0; i--)
            {
                if (omenDatas[i] is OnNewRuneOmenData)
                {
                    OnNewRuneOmenData onNewRuneOmenData = omenDatas[i] as OnNewRuneOmenData;

                    if (onNewRuneOmenData.AddRune || onNewRuneOmenData.ReplaceAllRunes)
                    {
                        if (onNewRuneOmenData.AddRune)
                        {
                            if (onNewRuneOmenData.GetEmptyIndex() == -1)
                            {
                                omenDatas.Remove(onNewRuneOmenData);
                            }
                        }
                    }
                    else
                    {
                        if (onNewRuneOmenData.GetSpecificRuneIndex() == -1)
                        {
                            omenDatas.Remove(onNewRuneOmenData);
                        }
                    }
                }
            }

            // Memory is emptied here; GetReward stores the new roll in it afterwards.
            JustShuffledOmenData.Clear();
            
            // With fewer than three candidates the whole pool is returned, however many were asked
            // for.
            if (omenDatas.Count < 3)
            {
                return omenDatas;
            }

            // A boss-tier draw of three without the diceless modifier puts one random
            // DrawAdditionalDieOmen omen first and fills the other two at random. If the pool has
            // no such omen, it falls through to the plain draw.
            if (omenTierToUse.Boss && omensAmount == 3 && ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.DicelessAnomalyRunModifierAction == null)
            {
                List<OmenData> toReturn = new List<OmenData>();
                
                List<OmenData> diceOmens = new List<OmenData>();
                for (int i = 0; i < omenDatas.Count; i++)
                {
                    if (omenDatas[i].DrawAdditionalDieOmen)
                    {
                        diceOmens.Add(omenDatas[i]);
                    }
                }

                if (diceOmens.Count > 0)
                {
                    OmenData omenData = diceOmens.PickRandom(true);
                    omenDatas.Remove(omenData);
                    toReturn.Add(omenData);
                    toReturn.AddRange(omenDatas.PopRandom(omensAmount - 1, true));
                    return toReturn;
                }
            }
            
            return omenDatas.PopRandom(omensAmount, true);
        }
    }
}
