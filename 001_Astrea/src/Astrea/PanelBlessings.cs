/*
 * Fills a compendium panel with pooled blessing tiles from one character's CompendiumOmensList,
 * sorting them into star, black hole and event grids by tier. It also titles the panel with the
 * character's name and a discovered/total count. Initialize resets the row lists, stores the list,
 * sets the title, then runs SpawnInChunksRoutine on the shared CoroutineHandler and waits for it.
 * The routine returns existing tiles to the pool, then spawns new ones a chunk per frame. Each
 * grid's tiles are also grouped into rows of that grid's constraintCount, which the public
 * properties expose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class PanelBlessings : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField]
        private OmenTier commonTier;
        [SerializeField]
        private OmenTier bossTier;
        [SerializeField]
        private OmenTier eventTier;
        [SerializeField]
        private OmenInstance blessingPrefab;
        [SerializeField]
        private TextMeshProUGUI title;
        [Header("Star Blessings")]
        [SerializeField]
        private Transform starBlessingsContent;
        [SerializeField]
        private GridLayoutGroup starBlessingsGridLayout;

        [Header("Black Hole Blessings")]
        [SerializeField]
        private Transform blackHoleBlessingsContent;
        [SerializeField]
        private GridLayoutGroup blackHoleBlessingsGridLayout;

        [Header("Events")]
        [SerializeField]
        private GameObject eventsParentGO;
        [SerializeField]
        private Transform eventsContent;
        [SerializeField]
        private GridLayoutGroup eventsGridLayout;

        /// <summary>
        /// Set by Initialize. Refresh and GetTitleText dereference it, so they must not run before
        /// Initialize.
        /// </summary>
        private CompendiumOmensList blessingList;
        /// <summary>
        /// Tiles spawned per frame when chunking is in effect.
        /// </summary>
        private const int COUNT_SPAWN = 20;

        List<List<BlessingStateComponent>> listStarBlessings;
        List<List<BlessingStateComponent>> listBlackHoleBlessings;
        List<List<BlessingStateComponent>> listEventBlessings;
        public List<List<BlessingStateComponent>> ListStarBlessings => listStarBlessings;
        public List<List<BlessingStateComponent>> ListBlackHoleBlessings => listBlackHoleBlessings;
        public List<List<BlessingStateComponent>> ListEventBlessings => listEventBlessings;

        public IEnumerator Initialize(CompendiumOmensList blessingsList, bool skipCountSpawn = false)
        {
            listStarBlessings = new List<List<BlessingStateComponent>>();
            listBlackHoleBlessings = new List<List<BlessingStateComponent>>();
            listEventBlessings = new List<List<BlessingStateComponent>>();
            blessingList = blessingsList;

            Refresh();
            // The routine is always called with true here, so it replaces COUNT_SPAWN with 1000
            // tiles per frame.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(SpawnInChunksRoutine(COUNT_SPAWN, true));
        }

        private IEnumerator SpawnInChunksRoutine(int countSpawns, bool skipCountSpawn)
        {
            bool isDone = false;
            int currentStartIndexChunk = 0;

            // With 1000 per pass, any list under 1000 blessings spawns entirely in the first pass,
            // and the next pass finds nothing and ends.
            if(skipCountSpawn) 
            {
                countSpawns = 1000;
            }

            // Starts each grid with one empty row so that row index 0 exists before the first tile
            // is added.
            listStarBlessings.Add(new List<BlessingStateComponent>());
            listBlackHoleBlessings.Add(new List<BlessingStateComponent>());
            listEventBlessings.Add (new List<BlessingStateComponent>());

            // Sort key is 0 for starters and 1 otherwise, plus the integer value of
            // CompendiumItemState. OrderBy is stable, so equal keys keep GetAllBlessings order.
            // Example: a starter and a non-starter whose states differ in value by one can both
            // score 1 and stay interleaved in their original order.
            var orderedBlessings = blessingList.GetAllBlessings().Select(a => a).OrderBy(a => (a.IsStarter ? 0 : 1) + (int)a.CompendiumItemState).ToArray();

            // The count is taken before the loop and child 0 is fetched every time, which relies
            // on StoreObject removing the child from this parent.
            int count = starBlessingsContent.childCount;
            for (int i = 0; i < count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(starBlessingsContent.transform.GetChild(0).gameObject);
            }

            count = blackHoleBlessingsContent.childCount;
            for (int i = 0; i < count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(blackHoleBlessingsContent.transform.GetChild(0).gameObject);
            }

            count = eventsContent.childCount;
            for (int i = 0; i < count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(eventsContent.transform.GetChild(0).gameObject);
            }

            // Each pass waits a frame, then handles indices [currentStartIndexChunk,
            // currentStartIndexChunk + countSpawns). isDone stays true only when a pass processes
            // no index. Example: 45 blessings at 20 per pass take passes for 0–19, 20–39 and
            // 40–44, then an empty fourth pass ends the loop.
            while (!isDone)
            {
                yield return null;
                int indexChunkStar = 0;
                int indexChunkBlackHole = 0;
                int indexChunkEvent = 0;

                isDone = true;
                for (int i = currentStartIndexChunk; i < orderedBlessings.Length && i < currentStartIndexChunk + countSpawns; i++)
                {
                    isDone = false;
                    var blessingSO = orderedBlessings[i];
                    // A blessing whose tier matches none of the three fields keeps a null parent
                    // and is not added to any row list.
                    Transform currentParent = null;
                    if(blessingSO.OmenTier == commonTier)
                    {
                        currentParent = starBlessingsContent;
                    } else if(blessingSO.OmenTier == bossTier)
                    {
                        currentParent = blackHoleBlessingsContent;
                    } else if(blessingSO.OmenTier == eventTier)
                    {
                        currentParent = eventsContent;
                    }
                    // The pool is keyed by the prefab's name, so pooled objects must carry that
                    // name.
                    var instance = ReferenceSingleton<PoolHandler>.Instance.GetObject(blessingPrefab.name, currentParent).GetComponent<BlessingStateComponent>();
                    instance.Initialize(blessingSO);
                    
                    if(blessingSO.OmenTier == commonTier)
                    {
                        // A new row opens when the current one is full. Example: a constraintCount
                        // of 4 with 10 star blessings gives rows of 4, 4 and 2.
                        if(listStarBlessings[indexChunkStar].Count == starBlessingsGridLayout.constraintCount)
                        {
                            indexChunkStar++;
                            listStarBlessings.Add(new List<BlessingStateComponent>());
                        }
                        listStarBlessings[indexChunkStar].Add(instance);
                    } else if(blessingSO.OmenTier == bossTier)
                    {
                        if(listBlackHoleBlessings[indexChunkBlackHole].Count == blackHoleBlessingsGridLayout.constraintCount)
                        {
                            indexChunkBlackHole++;
                            listBlackHoleBlessings.Add(new List<BlessingStateComponent>());
                        }
                        listBlackHoleBlessings[indexChunkBlackHole].Add(instance);
                    } else if(blessingSO.OmenTier == eventTier)
                    {
                        if(listEventBlessings[indexChunkEvent].Count == eventsGridLayout.constraintCount)
                        {
                            indexChunkEvent++;
                            listEventBlessings.Add(new List<BlessingStateComponent>());
                        }
                        listEventBlessings[indexChunkEvent].Add(instance);
                    }

                }
                currentStartIndexChunk += countSpawns;
            }

            // The events section is hidden when no event tiles were parented under it.
            eventsParentGO.SetActive(eventsContent.childCount > 0);
        }

        public void Refresh()
        {
            // When Character.CharacterEnum tests true, the title uses the localized neutral name
            // instead of the character's own.
            if (blessingList.Character.CharacterEnum)
            {
                title.text = GetTitleText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral());
            }
            else
            {
                var characterNameLocalized = "";

                // Only the character named "Orion" is hidden behind a question-mark title until
                // CharacterProgression reports it unlocked.
                if (blessingList.Character.CharacterName == "Orion")
                {
                    characterNameLocalized = blessingList.Character.LocalizedCharacterName;

                    if (blessingList.Character.CharacterProgression.CharacterUnlocked)
                    {
                        title.text = GetTitleText(characterNameLocalized);
                    }
                    else
                    {
                        title.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                    }
                }
                else
                {
                    characterNameLocalized = blessingList.Character.LocalizedCharacterName;
                    title.text = GetTitleText(characterNameLocalized);
                }
            }
        }
		
		/// <summary>
		/// Counts only Discovered entries against the full GetAllBlessings list, which includes any
		/// duplicates from the order lists. Example: 12 blessings with 5 discovered gives "Name
		/// (5/12)".
		/// </summary>
		private string GetTitleText(string characterNameLocalized) 
        {
            int countUnlocked = 0;
            var allBlessings = blessingList.GetAllBlessings();
			for(int i = 0; i < allBlessings.Count; i++) {
				if(allBlessings[i].CompendiumItemState == CompendiumItemState.Discovered) {
					countUnlocked++;
				}
			}
			int countAll = allBlessings.Count;
			
			return $"{characterNameLocalized} ({countUnlocked}/{countAll})";
		}
    }
}
