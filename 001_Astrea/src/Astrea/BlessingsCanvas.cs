/*
 * Builds and shows the compendium's blessings tab: one pooled PanelBlessings for each entry of
 * charactersListOrder, filled by a coroutine, under a title that counts discovered blessings
 * against the total. Initialize must run first, because it creates the list that Populate fills
 * and it computes the total. A language change only sets a flag, and the panels are refreshed the
 * next time the tab opens; OnLanguageChanged refreshes them at once.
 * ListAllBlessingsStateComponents gathers the non-empty rows of blessing slots from all panels,
 * and IsPopulated reports whether that gathering has finished.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BlessingsCanvas : MonoBehaviour
    {
        [SerializeField] private Canvas blessingsCanvasCanvas;

        [SerializeField] private List<CompendiumOmensList> charactersListOrder;
        [SerializeField] private OmensListsList blessingsList;

        [SerializeField] private TextMeshProUGUI titleTMP;
        [SerializeField] private Transform content;

        [SerializeField] private PanelBlessings panelInfoPrefab;

        [SerializeField] private Scrollbar scrollbar;

        private int countBlessings;

        private bool languageChanged = false;

        private PanelBlessings[] panelBlessings;

        List<List<BlessingStateComponent>> listAllBlessingsStateComponents;
        public List<List<BlessingStateComponent>> ListAllBlessingsStateComponents => listAllBlessingsStateComponents;

        private bool isPopulated;

        public bool IsPopulated => isPopulated;

        [Button]
        public void Initialize()
        {
            listAllBlessingsStateComponents = new List<List<BlessingStateComponent>>();

            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += delegate () { languageChanged = true; };

            countBlessings = 0;
            // The total is the sum of each list's GetBlessingsCount; for example, lists of 12, 8
            // and 10 give 30, shown as "(n/30)" after the localized title.
            for (int i = 0; i < charactersListOrder.Count; i++)
            {
                countBlessings += charactersListOrder[i].GetBlessingsCount();
            }

            SetBlessingsDiscoveredCountText();

            ReferenceSingleton<CoroutineHandler>.Instance.Run(Populate());
        }

        private void SetBlessingsDiscoveredCountText()
        {
            titleTMP.text = $"{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Blessings")} ({blessingsList.GetBlessingsDiscoveredAmount()}/{countBlessings})";
        }

        public void BlessingsTabPressed()
        {
            blessingsCanvasCanvas.enabled = true;
            if (languageChanged)
            {
                languageChanged = false;
                UpdateCanvas();
            }

            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                scrollbar.size = 0;
            });
        }

        public void OtherTabPressed()
        {
            blessingsCanvasCanvas.enabled = false;
        }

        private IEnumerator Populate()
        {
            // The child count is read once before the loop, and each pass hands whatever is child
            // 0 at that moment to the pool.
            int childCount = content.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(content.transform.GetChild(0).gameObject);
            }

            isPopulated = false;
            listAllBlessingsStateComponents.Clear();
            panelBlessings = new PanelBlessings[charactersListOrder.Count];
            // Only the first panel receives true, because the flag is cleared at the end of every
            // pass.
            bool isUnlockedBlessing = true;

            for (int i = 0; i < charactersListOrder.Count; i++)
            {
                GameObject panelBlessingsObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(panelInfoPrefab.name, content);
                PanelBlessings panelBlessing = panelBlessingsObject.GetComponent<PanelBlessings>();
                panelBlessings[i] = panelBlessing;
                // Yielding each panel's own coroutine makes the panels initialize one after
                // another, in list order.
                yield return panelBlessings[i].Initialize(charactersListOrder[i], isUnlockedBlessing);

                // A category's rows are added only when its first row holds at least one slot, so
                // empty categories add nothing.
                if (panelBlessing.ListStarBlessings.Count > 0 && panelBlessing.ListStarBlessings[0].Count > 0)
                {
                    listAllBlessingsStateComponents.AddRange(panelBlessing.ListStarBlessings);
                }
                if (panelBlessing.ListBlackHoleBlessings.Count > 0 && panelBlessing.ListBlackHoleBlessings[0].Count > 0)
                {
                    listAllBlessingsStateComponents.AddRange(panelBlessing.ListBlackHoleBlessings);
                }
                if (panelBlessing.ListEventBlessings.Count > 0 && panelBlessing.ListEventBlessings[0].Count > 0)
                {
                    listAllBlessingsStateComponents.AddRange(panelBlessing.ListEventBlessings);
                }

                isUnlockedBlessing = false;
            }

            // IsPopulated stays false for the whole build and turns true only after the last panel
            // is done.
            isPopulated = true;
        }

        private void UpdateCanvas()
        {
            SetBlessingsDiscoveredCountText();
            for (int i = 0; i < panelBlessings.Length; i++)
            {
                panelBlessings[i].Refresh();
            }
        }

        public void OnLanguageChanged()
        {
            UpdateCanvas();
        }
    }
}
