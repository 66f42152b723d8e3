/*
 * Drives the statistics tab: on first open, it takes one pooled panel per CharacterStatistics,
 * reloads them all, and rebuilds the layout immediately. Language changes only raise a flag, which
 * is consumed the next time OnLanguageChanged runs. The tab methods show or hide the canvas
 * without touching the panels.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.UI;

public class CanvasStatistics : MonoBehaviour
{
    [Header("Components")]
    [SerializeField]
    private CharacterStatistics[] characterStatistics;

    [SerializeField]
    private PanelStatistics panelPrefab;

    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private Canvas statisticsCanvas;

    private PanelStatistics[] panels;

    private bool _languageChanged = false;
    private bool initialized = false;

    public void OnInitializeGameStatsAndCompendium()
    {
        Initialize();
        UpdateCanvas();
        // Scrollbar size and value are set one frame later, after the forced layout rebuild.
        InvokeAlternatives.InvokeAfterFrame(this, () =>
        {
            scrollbar.size = 0;
            scrollbar.value = 1;
        }, false);
    }

    public void OnLanguageChanged()
    {
        Reload();
    }

    private void Reload()
    {
        // Before the first Initialize, panels is null, so the flag stays set until a later call.
        if (panels is  null)
            return;

        if (_languageChanged)
        {
            _languageChanged = false;
            UpdateCanvas();
        }
    }

    private void UpdateCanvas()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].Reload();
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
    }

    private void Start()
    {
        // The event only marks the language as changed. The visible text updates when
        // OnLanguageChanged is called afterwards.
        ReferenceSingleton<Astrea.LocalizationManager>.Instance.OnLanguageChanged += () => { _languageChanged = true; };
    }

    private void Initialize() 
    {
        // Each panel's index matches the index of the CharacterStatistics it shows.
        panels = new PanelStatistics[characterStatistics.Length];
        for (int i = 0; i < characterStatistics.Length; i++)
        {
            PanelStatistics panel = ReferenceSingleton<PoolHandler>.Instance.GetObject(panelPrefab.name, content)
                .GetComponent<PanelStatistics>();
            panel.Initialize(characterStatistics[i]);
            panels[i] = panel;
        }
        initialized = true;
    }

    private void Clear() 
    {
        // The loop always takes child 0, so it ends only once StoreObject moves each child out of
        // content.
        while (content.childCount > 0)
        {
            Transform tr = content.GetChild(0);
            tr.GetComponent<PanelStatistics>().Clear();
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(tr.gameObject);
        }
    }

    public void StatisticsTabPressed()
    {
        // Toggling Canvas.enabled stops drawing while the GameObject and its panels stay active.
        statisticsCanvas.enabled = true;
    }

    public void OtherTabPressed()
    {
        statisticsCanvas.enabled = false;
    }
}
