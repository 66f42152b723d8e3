/*
 * A ScriptableObject that groups the per-character companion lists and keeps compendium discovery
 * in step with the save system. LoadDiscoveredSentinels cleans the lists, loads the saved names
 * and then sets each non-Locked companion's state from DiscoveredSentinels. The other methods mark
 * companions as discovered or undiscovered and then save, or count discovered and total companions
 * across all lists or for one character. Counts run over every list, so a companion that appears
 * in two lists is counted twice.
 */
using Astrea;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Image = UnityEngine.UI.Image;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionsListsList", menuName = "Data/Battle/Companions/CompanionsList Lists")]
    public class CompanionsListsList : ScriptableObject
    {
        [Header("Lists")]
        [SerializeField] CompanionsList[] companionsLists = default;
        public CompanionsList[] CompanionsLists { get { return companionsLists; } }

        [Header("Runtime")]
        public List<string> DiscoveredSentinels = new List<string>();
        public List<CompanionData> CompanionsThatCantBePickedOnRecycleAction;
        public List<CompanionData> CompanionsThatCantBePickedOnEmulate;

        [SerializeField] CompanionsList allCompanionsList = default;

        [Header("Progression System")]
        [SerializeField] SaveSystem saveSystem = default;
        [SerializeField] GameController gameController = default;

        /// <summary>
        /// Returns the first list whose Character equals the argument, or null.
        /// </summary>
        public CompanionsList GetCompanionsList(Character character)
        {
            for (int i = 0; i < companionsLists.Length; i++)
            {
                if (companionsLists[i].Character == character)
                {
                    return companionsLists[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the lists in array order and returns the first case-insensitive match, or null.
        /// </summary>
        public CompanionData GetCompanionData(string companionName)
        {
            CompanionData companionData = null;

            for (int i = 0; i < companionsLists.Length; i++)
            {
                companionData = companionsLists[i].GetCompanionData(companionName, false);

                if (companionData != null)
                {
                    return companionData;
                }
            }

            return companionData;
        }

        public void LoadDiscoveredSentinels()
        {
            // The lists are cleaned before the save is loaded and states are applied, so the loops
            // below only see entries left after RemoveNullObjects.
            companionsLists.InteractThroughItems(item =>
            {
                item.Companions.RemoveNullObjects();
            });

            allCompanionsList.Companions.RemoveNullObjects();

            saveSystem.LoadDiscoveredSentinels();

            List<CompanionData> companionDatas = new List<CompanionData>();

            for (int i = 0; i < companionsLists.Length; i++)
            {
                companionDatas.AddRange(companionsLists[i].Companions);
            }


            // Locked companions keep their state. Every other companion becomes Discovered or
            // Undiscovered depending on whether its asset name is in DiscoveredSentinels.
            for (int i = 0; i < companionDatas.Count; i++)
            {
                if (companionDatas[i].CompendiumItemState != CompendiumItemState.Locked)
                {
                    if (DiscoveredSentinels.Contains(companionDatas[i].name))
                    {
                        companionDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
                    }
                    else
                    {
                        companionDatas[i].SetCompendiumItemState(CompendiumItemState.Undiscovered);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing in the demo. Only companions not yet Discovered are added to
        /// DiscoveredSentinels, so calling this again, or passing the same asset twice, adds no
        /// duplicate names. The save is written even when nothing changed.
        /// </summary>
        public void SentinelsDiscovered(List<CompanionData> companionDatas)
        {
            if (gameController.IsDemo)
            {
                return;
            }

            for (int i = 0; i < companionDatas.Count; i++)
            {
                if (companionDatas[i].CompendiumItemState != CompendiumItemState.Discovered)
                {
                    companionDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
                    DiscoveredSentinels.Add(companionDatas[i].name);
                }
            }

            saveSystem.SaveDiscoveredSentinels(true);
        }

        public void SetAllSentinelsDiscovered()
        {
            List<CompanionData> companionDatas = new List<CompanionData>();

            for (int i = 0; i < companionsLists.Length; i++)
            {
                companionDatas.AddRange(companionsLists[i].Companions);
            }

            SentinelsDiscovered(companionDatas);
        }

        /// <summary>
        /// Resets every state and then clears the name list before saving, so the save holds no
        /// discovered names.
        /// </summary>
        public void SetAllCompanionsToUndiscoveredOrLocked()
        {
            SetAllCompanionsToUndiscovered();

            DiscoveredSentinels.Clear();
            saveSystem.SaveDiscoveredSentinels(true);
        }

        /// <summary>
        /// Sets every companion to Undiscovered, Locked ones included. It does not touch
        /// DiscoveredSentinels or the save.
        /// </summary>
        public void SetAllCompanionsToUndiscovered()
        {
            for (int i = 0; i < companionsLists.Length; i++)
            {
                List<CompanionData> companionDatas = companionsLists[i].Companions;

                for (int j = 0; j < companionDatas.Count; j++)
                {
                    companionDatas[j].SetCompendiumItemState(CompendiumItemState.Undiscovered);
                }
            }
        }

        /// <summary>
        /// Returned as a float, so dividing it by GetSentinelTotal needs no cast. For example, 12
        /// discovered out of 40 gives 0.3.
        /// </summary>
        public float GetSentinelDiscoveredAmount()
        {
            float sentinelDiscoveredAmount = 0;

            for (int i = 0; i < companionsLists.Length; i++)
            {
                int companionDatasCount = companionsLists[i].Companions.Count;
                List<CompanionData> companionDatas = companionsLists[i].Companions;

                for (int j = 0; j < companionDatas.Count; j++)
                {
                    if (companionDatas[j].CompendiumItemState == CompendiumItemState.Discovered)
                    {
                        sentinelDiscoveredAmount += 1;
                    }
                }
            }

            return sentinelDiscoveredAmount;
        }

        /// <summary>
        /// Counts every entry in every list, whatever its state.
        /// </summary>
        public float GetSentinelTotal()
        {
            float sentinelDiscoveredAmount = 0;

            for (int i = 0; i < companionsLists.Length; i++)
            {
                int companionDatasCount = companionsLists[i].Companions.Count;
                List<CompanionData> companionDatas = companionsLists[i].Companions;

                sentinelDiscoveredAmount += companionsLists[i].Companions.Count;
            }

            return sentinelDiscoveredAmount;
        }

        /// <summary>
        /// Counts Discovered companions in the list returned by GetCompanionsList for this
        /// character only.
        /// </summary>
        public float GetCharacterSentinelDiscoveredAmount(Character character)
        {
            float sentinelDiscoveredAmount = 0;

            List<CompanionData> companionDatas = GetCompanionsList(character).Companions;

            for (int j = 0; j < companionDatas.Count; j++)
            {
                if (companionDatas[j].CompendiumItemState == CompendiumItemState.Discovered)
                {
                    sentinelDiscoveredAmount += 1;
                }
            }


            return sentinelDiscoveredAmount;
        }

        /// <summary>
        /// Delegates to each list's own ClearModdedCompanions.
        /// </summary>
        public void ClearModdedCompanions()
        {
            companionsLists.InteractThroughItems(item =>
            {
                item.ClearModdedCompanions();
            });
        }
    }
}
