/*
 * Shows the saved statistics of past runs in a tab with filters: dropdowns for character and
 * win/lose narrow the run list, a date dropdown (or next/previous buttons) picks one run, and that
 * run's info panel, virtues, modifiers, path, blessings, sentinels and dice are rebuilt from
 * pooled prefabs. The runs list is shared state: ReloadCharacterDropdown rebuilds it from every
 * stored run, FilterRunStats narrows it, and the date dropdown's index points into the narrowed
 * list. Each section is laid out by InitializeInfo, which wraps items into rows and reports each
 * item's row index. Callers use those indexes to build the row-by-column grids exposed to the
 * preview canvases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Astrea.BattleActions;
using DG.Tweening;
using GalreNia;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Astrea
{
    public class CanvasRunStats : MonoBehaviour
    {
        /// <summary>
        /// Horizontal spacing given to every row layout group of the virtues section; the modifier,
        /// path, blessing and sentinel spacing fields below do the same for their sections.
        /// </summary>
        [SerializeField] private float virtueSpacing = 5f;

        [SerializeField] private float modifierSpacing = 5f;

        [SerializeField] private float pathSpacing = 5f;

        [Header("Components")] [SerializeField]
        private Canvas runstatsCanvas;

        /// <summary>
        /// Loads the run statistics into runStatsData during Initialize, and builds forged dice
        /// copies while the dice section is filled.
        /// </summary>
        [Header("System")] [SerializeField] private SaveSystem saveSystem;

        /// <summary>
        /// Holds every stored run; the runs field is rebuilt from it in reverse order.
        /// </summary>
        [Header("Data")] [SerializeField] private RunStatsData runStatsData;

        [FormerlySerializedAs("charactersList")] [SerializeField]
        private CharactersList charactersData;

        /// <summary>
        /// Untranslated win/lose option keys, localized for display and kept untranslated in
        /// originalOptionsName for matching against each run's winLose value.
        /// </summary>
        [SerializeField] private StringListReference winLoseData;
        [SerializeField] private StringListReference difficultyData;
        [SerializeField] private BattleActionsList battleActionsList;

        [Header("Dropdowns")] [SerializeField] private TMP_Dropdown dateDropdown;

        [SerializeField] private TMP_Dropdown charactersDropdown;

        [SerializeField] private TMP_Dropdown winLoseDropdown;

        [SerializeField] private TMP_Dropdown difficultyDropdown;

        [Header("Info Panel")] [SerializeField] private Image characterAvatar;

        [SerializeField] private HorizontalLayoutGroup characterNameHorizontalLayoutGroup;

        [SerializeField] private Transform infoPanel;

        [SerializeField] private GameObject timeRunObj;

        [SerializeField] private HorizontalLayoutGroup timeRunHorizontalLayoutGroup;

        [SerializeField] private TextMeshProUGUI timeRunTMP;

        [SerializeField] private TextMeshProUGUI characterTMP;

        [SerializeField] private TextMeshProUGUI winLoseTMP;

        [SerializeField] private HorizontalLayoutGroup xpScoreHorizontalLayoutGroup;

        [SerializeField] private TextMeshProUGUI xpScoreTMP;

        [SerializeField] private Color winColor;

        [SerializeField] private Color loseColor;

        [SerializeField] private Scrollbar scrollbar;

        /// <summary>
        /// Layouts rebuilt one frame after a run is loaded, so the info texts resize to their new
        /// content.
        /// </summary>
        [SerializeField] private RectTransform[] forceRebuildInfoTransforms;

        [SerializeField] private DifficultyLevelIconAndLevelPanelRunStats anomalyLevelPanel;
        [SerializeField] private DifficultyLevelIconAndLevelPanelRunStats astreaLevelPanel;

        [Header("RunType")] [SerializeField] private Transform runTypeParent;
        [SerializeField] private TextMeshProUGUI runType;

        [Header("Virtues")] [SerializeField] private Transform virtuesParentTransform;

        [SerializeField] private GameObject virtueItemPrefab;

        [SerializeField] private GameObject virtueLayoutPrefab;

        [SerializeField] private TextMeshProUGUI titleVirtues;

        /// <summary>
        /// Shown in place of any saved virtue whose battle action name no longer resolves.
        /// </summary>
        [SerializeField] private BattleAction emptyVirtueSlotAction;

        [Header("Modifiers")] [SerializeField] private Transform modifiersParentTransform;

        [SerializeField] private GameObject modifierItemPrefab;

        [SerializeField] private GameObject modifierLayoutPrefab;

        [SerializeField] private TextMeshProUGUI titleModifiers;

        [Header("Path")] [SerializeField] private NodeViewFactory nodeViewFactory;

        [SerializeField] private Transform pathParentTransform;

        [SerializeField] private GameObject pathItemPrefab;

        [SerializeField] private GameObject pathLayoutPrefab;

        [SerializeField] private TextMeshProUGUI titlePaths;

        /// <summary>
        /// First row of the path section; it stays in the hierarchy across rebuilds while any extra
        /// rows go back to the pool.
        /// </summary>
        private RectTransform firstPathItemsTransform;

        [Header("Blessings")] [SerializeField] private OmensList allOmensList;

        [SerializeField] private Transform blessingParentTransform;

        [SerializeField] private GameObject blessingItemPrefab;

        [SerializeField] private GameObject blessingLayoutPrefab;

        [SerializeField] private TextMeshProUGUI titleBlessings;

        [SerializeField] private LocalizedString blessingLocalizedStringReference;

        [SerializeField] private float blessingSpacing;

        [Header("Sentinels")] [SerializeField] private CompanionsList allCompanions;

        [SerializeField] private Transform sentinelParentTransform;

        [SerializeField] private GameObject sentinelItemPrefab;

        [SerializeField] private TextMeshProUGUI titleSentinels;

        [SerializeField] private GameObject sentinelsLayoutPrefab;

        [SerializeField] private LocalizedString sentinelsLocalizedStringReference;

        [SerializeField] private EffectsList effectsList;

        [SerializeField] private ZoomableInstance runStatsCompanionPreviewInstance;

        [SerializeField] private RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas;

        [SerializeField] private float sentinelSpacing;

        [Header("Dice")] [SerializeField] private AllPlayerDicesList allPlayerDicesList;

        [SerializeField] private Transform diceParentTransform;

        [SerializeField] private GameObject diceItemPrefab;

        [SerializeField] private TextMeshProUGUI titleDice;

        [SerializeField] private GameObject diceLayoutPrefab;

        [SerializeField] private LocalizedString diceLocalizedStringReference;

        /// <summary>
        /// Dice of this tier are left out of the grid, the total count and the tier breakdown.
        /// </summary>
        [SerializeField] private DiceTier ignoreDiceTier;

        /// <summary>
        /// Sets the display order of dice by tier and the order of the tier breakdown in the dice
        /// title.
        /// </summary>
        [SerializeField] private List<DiceTier> orderDiceTiers;

        [SerializeField] private GridLayoutGroup diceGridLayout;

        [SerializeField] private RunStatsDicePreviewCanvas runStatsDicePreviewCanvas;

        [Header("Gliphys")] [SerializeField]
        private FadeCanvasGroup nextButtonGlyph;

        [SerializeField] private FadeCanvasGroup previousButtonGlyph;

        [Header("References")] [SerializeField]
        private FadeCanvasGroup previousButton;

        [SerializeField] private FadeCanvasGroup nextButton;

        /// <summary>
        /// Default row capacity in item slots; with ITEM_WIDTH_DEFAULT it sets the row width limit
        /// in InitializeInfo, 55 × 29 − 55 = 1540.
        /// </summary>
        private const int MAX_ITEM_PER_LINE_DEFAULT = 29;

        private const int ITEM_WIDTH_DEFAULT = 55;

        private RectTransform firstBlessingsItemsTransform;

        private int blessingsCount;

        /// <summary>
        /// Row that receives dice items; InitializeDice sets it to the second child of the dice
        /// parent each time it runs.
        /// </summary>
        private RectTransform currentDiceItemsTransform;

        /// <summary>
        /// Sum of every displayed dice stack's amount, not the number of distinct dice.
        /// </summary>
        private int totalDiceCount;

        private RectTransform firstSentinelsItemsTransform;

        private int sentinelsCount;

        /// <summary>
        /// Displayed dice after filtering and sorting by tier, read again by UpdateDiceCountText
        /// for the per-tier totals.
        /// </summary>
        private List<DiceInfo> dicesOrderer = new List<DiceInfo>();

        /// <summary>
        /// Path items as rows of columns: outer index is the row from InitializeInfo, inner index
        /// the position in that row.
        /// </summary>
        private List<List<ZoomableInstance>> pathsZoomables;

        private List<List<ZoomableInstance>> blessingsZoomables;

        private List<List<ZoomableInstance>> sentinelItems;

        private List<List<ZoomableInstance>> currentDiceItems;

        /// <summary>
        /// Tracks whether the previous button is faded in, so VerifyArrows only fades when the
        /// state changes.
        /// </summary>
        private bool isEnabledPreviousButton;

        private bool isEnabledNextButton;

        /// <summary>
        /// Row capacity and item width used by InitializeInfo; InitializeModifiers changes them and
        /// InitializeInfos restores the defaults before the sections that follow.
        /// </summary>
        private int maxItemPerLine;

        private float itemWidth;

        /// <summary>
        /// Maps CHARACTERS, WIN_LOSE and DIFFICULTY to lists parallel to each dropdown's options,
        /// so a selected index can be matched against stored values rather than displayed,
        /// localized text.
        /// </summary>
        private Dictionary<string, List<string>> originalOptionsName;

        /// <summary>
        /// Runs currently offered by the date dropdown, in the same order as its options.
        /// </summary>
        private List<RunStatsData.RunData> runs;

        /// <summary>
        /// Localized names of characters that have at least one stored run, in the order of the
        /// characters list.
        /// </summary>
        private List<string> charactersHaveRuns;

        /// <summary>
        /// Set only after the first Initialize, so OnLanguageChanged does nothing before the tab
        /// has been built.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// While set, LoadRunDataByDateIndex and OnFilterAndLoadFirstRunData return without doing
        /// anything.
        /// </summary>
        private bool isOnEnable;

        /// <summary>
        /// Stored winLose value that marks a won run; any other value is shown as a loss.
        /// </summary>
        private const string VICTORY = "Victory";
        private const string GOT_PURIFIED = "GotPurified";
        private const string GOT_CORRUPTED = "GotCorrupted";

        private const string DIFFICULTY = "Difficulty";

        private const string WIN_LOSE = "WinLose";

        private const string ALL_CHARACTERS = "AllCharacters";

        private const string ALL = "All";

        private const string CHARACTERS = "Characters";

        /// <summary>
        /// Suffix appended to a saved dice name to form the key for the dice list lookup.
        /// </summary>
        private const string DIE = "die";

        /// <summary>
        /// True while the win/lose dropdown holds the full option list, false while it holds only
        /// the single result the filtered runs share.
        /// </summary>
        private bool isOnVictoryAndDefeat = true;

        /// <summary>
        /// Inspector spacing of the three header layout groups, captured in Awake so it can be
        /// restored after a language sets it to zero.
        /// </summary>
        private float spacingCharacterNameDefault;
        private float spacingTimeRunDefault;
        private float spacingXpScoreDefault;

        private List<List<ZoomableInstance>> virtuesZoomables;

        private List<List<ZoomableInstance>> modifiersZoomables;

        private RectTransform firstModifiersItemsTransform;

        private RectTransform firstVirtuesItemsTransform;

        public Scrollbar Scrollbar => scrollbar;

        public ZoomableInstance RunStatsCompanionPreviewInstance => runStatsCompanionPreviewInstance;

        public RunStatsCompanionPreviewCanvas RunStatsCompanionPreviewCanvas => runStatsCompanionPreviewCanvas;

        public RunStatsDicePreviewCanvas RunStatsDicePreviewCanvas => runStatsDicePreviewCanvas;

        public FadeCanvasGroup NextButtonGlyph => nextButtonGlyph;

        public FadeCanvasGroup PreviousButtonGlyph => previousButtonGlyph;

        public FadeCanvasGroup PreviousButton => previousButton;

        public FadeCanvasGroup NextButton => nextButton;

        public List<List<ZoomableInstance>> PathsZoomables => pathsZoomables;

        public List<List<ZoomableInstance>> BlessingsZoomables => blessingsZoomables;

        public List<List<ZoomableInstance>> SentinelItems => sentinelItems;

        public List<List<ZoomableInstance>> CurrentDiceItems => currentDiceItems;

        public bool IsEnabledPreviousButton => isEnabledPreviousButton;

        public bool IsEnabledNextButton => isEnabledNextButton;

        public List<List<ZoomableInstance>> VirtuesZoomables => virtuesZoomables;

        public List<List<ZoomableInstance>> ModifiersZoomables => modifiersZoomables;

        /// <summary>
        /// Entry point that builds the tab, then marks it initialized so later language changes
        /// rebuild it.
        /// </summary>
        public void OnInitializeGameStatsAndCompendium()
        {
            Initialize();
            initialized = true;
        }

        private void Awake()
        {
            // Captured before UpdateHorizontalLayoutGroupsSpacing can overwrite the spacing, which
            // would lose the defaults.
            spacingCharacterNameDefault = characterNameHorizontalLayoutGroup.spacing;
            spacingTimeRunDefault = timeRunHorizontalLayoutGroup.spacing;
            spacingXpScoreDefault = xpScoreHorizontalLayoutGroup.spacing;
        }

        /// <summary>
        /// Order matters: pools must exist before any pooled object is requested, stats must be
        /// loaded before runs are read, runs must exist before the date dropdown is filled, and the
        /// first-row transforms must be found before any section is built.
        /// </summary>
        private void Initialize()
        {
            PoolHandler.Instance.AddPool(pathItemPrefab);
            PoolHandler.Instance.AddPool(pathLayoutPrefab);
            PoolHandler.Instance.AddPool(blessingItemPrefab);
            PoolHandler.Instance.AddPool(blessingLayoutPrefab);
            PoolHandler.Instance.AddPool(sentinelsLayoutPrefab);
            PoolHandler.Instance.AddPool(diceLayoutPrefab);
            originalOptionsName = new Dictionary<string, List<string>>();
            saveSystem.LoadRunStats();
            // Forces a canvas update so layout sizes are current before the dropdowns and rows are
            // built.
            Canvas.ForceUpdateCanvases();
            ReloadCharacterDropdown();
            InitializeDropDowns();
            // Child 0 of each section parent is its first row, kept across rebuilds;
            // InitializeInfo only adds rows after it.
            firstVirtuesItemsTransform = virtuesParentTransform.GetChild(0).GetComponent<RectTransform>();
            firstModifiersItemsTransform = modifiersParentTransform.GetChild(0).GetComponent<RectTransform>();
            firstPathItemsTransform = pathParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            firstBlessingsItemsTransform = blessingParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            firstSentinelsItemsTransform = sentinelParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            currentDiceItemsTransform = diceParentTransform.transform.GetChild(0).GetComponent<RectTransform>();
            FilterRunStats();
            LoadCurrentRun();
        }

        /// <summary>
        /// Shows the info panel and loads the selected run when the filtered list has any runs;
        /// with an empty list the panel and header texts are hidden and nothing is loaded.
        /// </summary>
        private void LoadCurrentRun()
        {
            if (runs != null && runs.Count > 0)
            {
                infoPanel.gameObject.SetActive(true);
                LoadRunDataByDateIndex(dateDropdown.value);
                timeRunObj.SetActive(true);
                characterTMP.gameObject.SetActive(true);
                winLoseTMP.gameObject.SetActive(true);
                UpdateHorizontalLayoutGroupsSpacing();
            }
            else
            {
                timeRunObj.SetActive(false);
                characterTMP.gameObject.SetActive(false);
                winLoseTMP.gameObject.SetActive(false);
                infoPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Languages flagged by IsIgnoreSpacingOnSomeUI get zero spacing; all others get the
        /// spacing captured in Awake.
        /// </summary>
        private void UpdateHorizontalLayoutGroupsSpacing()
        {
            characterNameHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingCharacterNameDefault;
            timeRunHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingTimeRunDefault;
            xpScoreHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingXpScoreDefault;
        }
        
        /// <summary>
        /// Fills all four dropdowns and rebuilds originalOptionsName; it is cleared first because
        /// Dictionary.Add throws on a key that is already present.
        /// </summary>
        private void InitializeDropDowns(bool reset = true)
        {
            InitializeDateDropDown();
            originalOptionsName.Clear();
            InitializeDropDown(difficultyDropdown, difficultyData.Value.ToArray(), reset);
            originalOptionsName.Add(DIFFICULTY, difficultyData.Value);
            var localizedWinLoseOptions = new List<string>();
            var winLoseKeys = new List<string>();
            for (var i = 0; i < winLoseData.Value.Count; i++)
            {
                // The dropdown shows localized text while winLoseKeys keeps the untranslated keys
                // at the same indexes, which FilterRunStats compares with each run's winLose.
                localizedWinLoseOptions.Add(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(winLoseData.Value[i]));
                winLoseKeys.Add(winLoseData.Value[i]);
            }

            InitializeDropDown(winLoseDropdown, localizedWinLoseOptions.ToArray(), reset);
            originalOptionsName.Add(WIN_LOSE, winLoseKeys);
            InitializeCharacterDropdown(reset);
        }

        /// <summary>
        /// Counts distinct characters over all stored runs. With exactly one, its name alone is
        /// listed, since an "all characters" entry would match the same runs. Otherwise, including
        /// when there are no runs, a localized all-characters entry is put first.
        /// </summary>
        private void InitializeCharacterDropdown(bool reset)
        {
            if (runStatsData.datas.GroupBy(a => a.character).ToArray().Count() == 1)
            {
                var characterOptions = new List<string>();
                characterOptions.AddRange(charactersHaveRuns.ToArray());
                originalOptionsName.Add(CHARACTERS, characterOptions);
                InitializeDropDown(charactersDropdown, charactersHaveRuns.ToArray(), reset);
            }
            else
            {
                var characterOptions = new List<string> { ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ALL_CHARACTERS) };
                characterOptions.AddRange(charactersHaveRuns.ToArray());
                originalOptionsName.Add(CHARACTERS, characterOptions);
                InitializeDropDown(charactersDropdown, characterOptions.ToArray(), reset);
            }
        }

        /// <summary>
        /// Replaces a dropdown's options. With reset it selects the first option; without reset it
        /// restores the index that was selected before the options were cleared.
        /// </summary>
        private void InitializeDropDown(TMP_Dropdown tmpDropDown, string[] options, bool reset = true)
        {
            var selectedValue = 0;

            if (!reset)
            {
                selectedValue = tmpDropDown.value;
            }
            
            tmpDropDown.ClearOptions();

            for (var i = 0; i < options.Length; i++)
            {
                tmpDropDown.options.Add(new TMP_Dropdown.OptionData(options[i]));
            }

            tmpDropDown.value = reset ? 0 : selectedValue;
            
            tmpDropDown.RefreshShownValue();
        }

        /// <summary>
        /// Lists each run's played date in the order of the runs list, so a date index maps
        /// straight to a run; it always resets to the first entry.
        /// </summary>
        private void InitializeDateDropDown()
        {
            InitializeDropDown(dateDropdown, runs.Select(a => a.playedDate).ToArray());
        }

        /// <summary>
        /// The index argument only drives the arrow state; the run shown is always read from
        /// dateDropdown.value.
        /// </summary>
        public void LoadRunDataByDateIndex(int index)
        {
            if (isOnEnable)
            {
                return;
            }

            InitializeInfos();
            VerifyArrows(index);
            var hoursAbbreviation = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("HoursAbbreviation");
            var minutesAbbreviation = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MinutesAbbreviation");
            var secondsAbbreviation = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("SecondsAbbreviation");
            // Worked example: a stored runTime of "1h 23m 45s" becomes "1:23:45" and is shown as
            // 01, 23 and 45 with the localized unit abbreviations.
            var timeSpan = ParseCustomTimeSpan(runs[dateDropdown.value].runTime);
            var hours = timeSpan.Hours;
            var minutes = timeSpan.Minutes;
            var seconds = timeSpan.Seconds;

            timeRunTMP.text = $"{hours:00}{hoursAbbreviation} {minutes:00}{minutesAbbreviation} {seconds:00}{secondsAbbreviation}";
            // Character name comes from the localization key formed by the stored character name
            // plus "_N", followed by the language's colon.
            characterTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(runs[dateDropdown.value].character + "_N") + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedColon();
            characterAvatar.sprite = charactersData.GetCharacter(runs[dateDropdown.value].character).AvatarSprite;

            if (runs[dateDropdown.value].winLose == VICTORY)
            {
                winLoseTMP.color = winColor;
                winLoseTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GOT_PURIFIED);
            }
            else
            {
                winLoseTMP.color = loseColor;
                winLoseTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GOT_CORRUPTED);
            }
            
            // Layout is rebuilt a frame later so the texts set above have been measured before the
            // info transforms resize.
            InvokeAlternatives.InvokeAfterFrame(this, () => {for (int i = 0; i < forceRebuildInfoTransforms.Length; i++) { LayoutRebuilder.ForceRebuildLayoutImmediate(forceRebuildInfoTransforms[i]);}});
        }

        /// <summary>
        /// Turns the stored "h", "m", "s" format into the colon form TimeSpan.Parse accepts: the
        /// unit letters become separators, the seconds letter and spaces are dropped.
        /// </summary>
        public TimeSpan ParseCustomTimeSpan(string input) =>
            TimeSpan.Parse(
                input.Replace("h", ":")
                    .Replace("m", ":")
                    .Replace("s", "")
                    .Replace(" ", "")
                    .Trim()
            );

        /// <summary>
        /// Fades out next on the last date and previous on the first; with a single date both are
        /// hidden. A button is only faded in when its flag says it is hidden, so fades are not
        /// restarted.
        /// </summary>
        private void VerifyArrows(int currentIndex)
        {
            if (currentIndex == dateDropdown.options.Count - 1)
            {
                nextButton.Fade(false);
                isEnabledNextButton = false;
            }
            else if (!isEnabledNextButton)
            {
                nextButton.Fade(true);
                isEnabledNextButton = true;
            }

            if (currentIndex == 0)
            {
                previousButton.Fade(false);
                isEnabledPreviousButton = false;
            }
            else if (!isEnabledPreviousButton)
            {
                previousButton.Fade(true);
                isEnabledPreviousButton = true;
            }
        }

        /// <summary>
        /// Handler for filter changes; the index argument is not used. Runs are rebuilt from all
        /// stored data before filtering, so narrowing a filter can later be undone, and the date
        /// selection returns to the first run.
        /// </summary>
        public void OnFilterAndLoadFirstRunData(int index)
        {
            if (isOnEnable)
            {
                return;
            }

            ReloadCharacterDropdown();
            FilterRunStats();
            InitializeDateDropDown();
            LoadCurrentRun();
        }

        /// <summary>
        /// Narrows runs in two passes. Character: all pass when the selected text equals the first
        /// entry of the character list (the all entry, or the only character); otherwise a run
        /// passes when its localized name equals the name at the selected index.
        /// </summary>
        private void FilterRunStats()
        {
            runs = runs.Select(a => a).Where(a =>
                    charactersDropdown.options[charactersDropdown.value].text.Equals(originalOptionsName[CHARACTERS][0])
                    || ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(a.character + "_N").Equals(originalOptionsName[CHARACTERS][charactersDropdown.value]))
                .ToList();

            // The distinct win/lose values among the remaining runs decide whether the win/lose
            // dropdown needs its full list or just one entry.
            var groupByResult = runs.GroupBy(a => a.winLose).ToArray();

            // With more than one result present but the dropdown reduced to one entry, the full
            // localized list and its keys are restored and the selection goes back to the first
            // option.
            if (!isOnVictoryAndDefeat && groupByResult.Length > 1)
            {
                var localizedWinLoseOptions = new List<string>();
                for (var i = 0; i < winLoseData.Value.Count; i++)
                {
                    localizedWinLoseOptions.Add(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(winLoseData.Value[i]));
                }

                InitializeDropDown(winLoseDropdown, localizedWinLoseOptions.ToArray());
                originalOptionsName[WIN_LOSE].Clear();
                var winLoseKeys = new List<string>();
                for (var i = 0; i < winLoseData.Value.Count; i++)
                {
                    winLoseKeys.Add(winLoseData.Value[i]);
                }

                originalOptionsName[WIN_LOSE] = winLoseKeys;
                isOnVictoryAndDefeat = true;
            }
            else if (isOnVictoryAndDefeat && groupByResult.Length == 1)
            {
                InitializeDropDown(winLoseDropdown, new[] { ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(groupByResult[0].Key) });
                originalOptionsName[WIN_LOSE].Clear();
                originalOptionsName[WIN_LOSE].Add(groupByResult[0].Key);
                isOnVictoryAndDefeat = false;
            }

            // Win/lose pass: every run passes when the selected text is the localized "All" label;
            // otherwise only runs whose winLose equals the key at the selected index pass.
            var originalWinLose = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ALL);
            runs = runs.Select(a => a).Where(a =>
                winLoseDropdown.options[winLoseDropdown.value].text.Equals(originalWinLose)
                || a.winLose.Equals(originalOptionsName[WIN_LOSE][winLoseDropdown.value])).ToList();
        }

        /// <summary>
        /// Fills every section of the selected run in a fixed order. Virtues come before modifiers
        /// because modifier sizing checks whether the virtues section is shown.
        /// </summary>
        private void InitializeInfos()
        {
            itemWidth = ITEM_WIDTH_DEFAULT;
            maxItemPerLine = MAX_ITEM_PER_LINE_DEFAULT;
            var runDataByDateIndex = runs[dateDropdown.value];
            xpScoreTMP.text = runDataByDateIndex.runScoreXP.ToString();
            anomalyLevelPanel.Populate(runDataByDateIndex.anomalyLevel);

            var runLevel = runDataByDateIndex.astreaLevel;
            // Any GoddessShowdownRunModifier among the run's modifiers makes the displayed level
            // 0, whatever level was stored.
            for (var i = 0; i < runDataByDateIndex.modifiersList.Count; i++)
            {
                var runModifier = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.GetRunModifier(runDataByDateIndex.modifiersList[i]);
                if (runModifier != null && runModifier is Astrea.RunModifiers.GoddessShowdownRunModifier) runLevel = 0;
            }

            astreaLevelPanel.Populate(runLevel);
            InitializeRunType(runDataByDateIndex);
            InitializeVirtues(runDataByDateIndex);
            InitializeModifiers(runDataByDateIndex);
            // InitializeModifiers can shrink maxItemPerLine to 16, so the defaults are restored
            // before the sections that follow.
            itemWidth = ITEM_WIDTH_DEFAULT;
            maxItemPerLine = MAX_ITEM_PER_LINE_DEFAULT;
            InitializePaths(runDataByDateIndex);
            InitializeBlessings(runDataByDateIndex);
            InitializeSentinels(runDataByDateIndex);
            InitializeDice(runDataByDateIndex.diceInventorySave.DiceSaves);
        }

        /// <summary>
        /// Daily and modded runs show a localized label; any other run type hides the label's
        /// parent.
        /// </summary>
        private void InitializeRunType(RunStatsData.RunData runData)
        {
            if(runData.runType == RunStatsData.RunData.RunTypeEnum.DailyRun)
            {
                runTypeParent.gameObject.SetActive(true);
                runType.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("DailyRunTitle");
                return;
            }

            if (runData.runType == RunStatsData.RunData.RunTypeEnum.ModdedRun)
            {
                runTypeParent.gameObject.SetActive(true);
                runType.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ModdedRun");
                return;
            }
            
            runTypeParent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sentinels are matched to companion data by name; saved starting effects are turned back
        /// into StartingEffect objects by name and amount before each item is set.
        /// </summary>
        private void InitializeSentinels(RunStatsData.RunData runData)
        {
            var currentLineIndex = -1;
            sentinelItems = new List<List<ZoomableInstance>>();
            InitializeInfo(
                runData.sentinels.RuntimeCompanions,
                sentinelParentTransform,
                firstSentinelsItemsTransform,
                sentinelItemPrefab.name,
                sentinelsLayoutPrefab.name,
                sentinelSpacing,
                titleSentinels.GetPreferredValues().x,
                item =>
                {
                    return allCompanions.Companions.Select(a => a).FirstOrDefault(a => a.name == item.CompanionDataName);
                },
                (go, item, info, lineIndex) =>
                {
                    var sentinelItem = go.GetComponent<SentinelItem>();
                    var runtimeCompanionSave = (RuntimeCompanionSave)item;
                    var startingEffects = new List<StartingEffect>();
                    for (var i = 0; i < runtimeCompanionSave.StartingEffectSaves.Count; i++)
                    {
                        var savedEffect = runtimeCompanionSave.StartingEffectSaves[i];
                        var effect = effectsList.GetEffect(savedEffect.EffectName);
                        startingEffects.Add(new StartingEffect(effect, savedEffect.EffectAmount));
                    }

                    // InitializeInfo raises the line index by one per new row, so a new inner list
                    // is added exactly when the index changes. The -1 start adds the first list on
                    // the first item.
                    if (currentLineIndex != lineIndex)
                    {
                        currentLineIndex++;
                        sentinelItems.Add(new List<ZoomableInstance>());
                    }
                    // Row and column indexes passed here match the item's place in sentinelItems,
                    // which is then handed to the companion preview canvas.
                    sentinelItem.SetSentinel((CompanionData)info, ((RuntimeCompanionSave)item).CompanionLevel, true, startingEffects, currentLineIndex, sentinelItems[currentLineIndex].Count, true);
                    sentinelItems[currentLineIndex].Add(sentinelItem);
                },
                items =>
                {
                    // The title shows the count of all saved sentinels, including any that found
                    // no companion data and were skipped.
                    sentinelsCount = items.Count;
                    UpdateSentinelsCountText();
                }
            );
            runStatsCompanionPreviewCanvas.SetListSentinelItems(sentinelItems);
        }

        private void InitializeBlessings(RunStatsData.RunData runData)
        {
            var currentLineIndex = -1;
            blessingsZoomables = new List<List<ZoomableInstance>>();
            InitializeInfo(
                runData.blessings,
                blessingParentTransform,
                firstBlessingsItemsTransform,
                blessingItemPrefab.name,
                blessingLayoutPrefab.name,
                blessingSpacing,
                titleBlessings.GetPreferredValues().x,
                item =>
                {
                    // Both the saved name and each omen's asset name go through the same
                    // formatting helper before comparison, so they are compared in one normalized
                    // form.
                    var blessingSaveNameFixedPostRelease = allOmensList.GetOmenNameFormatedToCompare(allOmensList.GetBlessingNameFixedPostRelease(item));
                    return allOmensList.OmenDatas.Select(a => a).FirstOrDefault(a => blessingSaveNameFixedPostRelease == allOmensList.GetOmenNameFormatedToCompare(a.name));
                },
                (go, item, info, lineIndex) =>
                {
                    var omenInstance = go.GetComponent<OmenInstance>();
                    omenInstance.Initialize((OmenData)info, 0);
                    if (currentLineIndex != lineIndex)
                    {
                        currentLineIndex++;
                        blessingsZoomables.Add(new List<ZoomableInstance>());
                    }
                    blessingsZoomables[currentLineIndex].Add(omenInstance);
                },
                items =>
                {
                    blessingsCount = items.Count;
                    UpdateBlessingsCountText();
                }
            );
        }

        /// <summary>
        /// Path nodes are matched to node view data by asset name; entries with no match are
        /// skipped.
        /// </summary>
        private void InitializePaths(RunStatsData.RunData runData)
        {
            var currentLineIndex = -1;
            pathsZoomables = new List<List<ZoomableInstance>>();
            InitializeInfo(
                runData.path,
                pathParentTransform,
                firstPathItemsTransform,
                pathItemPrefab.name,
                pathLayoutPrefab.name,
                pathSpacing,
                titlePaths.GetPreferredValues().x,
                item =>
                {
                    return nodeViewFactory.AllNodeViews.Select(a => a).FirstOrDefault(a => a.name == item);
                },
                (go, item, info, lineIndex) =>
                {
                    var pathInstance = go.GetComponent<PathInstance>();
                    pathInstance.Initialize((NodeViewData)info);
                    if (currentLineIndex != lineIndex)
                    {
                        currentLineIndex++;
                        pathsZoomables.Add(new List<ZoomableInstance>());
                    }
                    pathsZoomables[lineIndex].Add(pathInstance);
                },
                null
            );
        }

        /// <summary>
        /// Hides the modifiers section when the run has none; otherwise sets one square item size
        /// from the modifier count and the row capacity.
        /// </summary>
        private void InitializeModifiers(RunStatsData.RunData runData)
        {
            modifiersZoomables = new List<List<ZoomableInstance>>();
            
            if (runData.modifiersList.Count == 0)
            {
                modifiersParentTransform.gameObject.SetActive(false);
                return;
            }

            itemWidth = ITEM_WIDTH_DEFAULT;
            var width = 0f;

            // The virtues section, when shown, shares space with modifiers, so the row capacity
            // drops to 16 slots.
            if (virtuesParentTransform.gameObject.activeSelf)
            {
                maxItemPerLine = 16;
            }
            else
            {
                maxItemPerLine = MAX_ITEM_PER_LINE_DEFAULT;
            }

            // Worked example with virtues shown (16 slots): 9 or fewer modifiers use 55; 10 use 55
            // × 16 / 10 = 88 and 11 use 80; 12 or more use 50. With 29 slots: up to 22 use 55, 23
            // and 24 use about 69 and 66, then 50.
            if (runData.modifiersList.Count() <= maxItemPerLine - 7)
            {
                width = ITEM_WIDTH_DEFAULT;
            }
            else if (runData.modifiersList.Count() < maxItemPerLine - 4)
            {
                width = itemWidth * maxItemPerLine / runData.modifiersList.Count();
            }
            else
            {
                width = itemWidth - 5;
            }

            modifiersParentTransform.gameObject.SetActive(true);
            var currentLineIndex = -1;
            InitializeInfo(
                runData.modifiersList,
                modifiersParentTransform,
                firstModifiersItemsTransform,
                modifierItemPrefab.name,
                modifierLayoutPrefab.name,
                modifierSpacing,
                titleModifiers.GetPreferredValues().x,
                item =>
                {
                    return ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.AllRunModifiersList.Select(a => a).FirstOrDefault(a => a.name == item);
                },
                (go, item, info, lineIndex) =>
                {
                    // Only the visual size uses this width; InitializeInfo still wraps rows by
                    // itemWidth, 55 per item.
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, width);
                    var runModifierLevel = go.GetComponent<ModifierLevelIconModifiersPanel>();
                    runModifierLevel.Initialize((Astrea.RunModifiers.RunModifier)info);
                    var image = runModifierLevel.GetIconImage();
                    image.GetComponent<RectTransform>().sizeDelta = new Vector2(width, width);
                    if (currentLineIndex != lineIndex)
                    {
                        currentLineIndex++;
                        modifiersZoomables.Add(new List<ZoomableInstance>());
                    }
                    modifiersZoomables[currentLineIndex].Add(runModifierLevel.GetZoomableInstance());
                },
                null
            );
        }

        /// <summary>
        /// Shows the virtues section only when some saved rune face differs from the character's
        /// default rune at the same index in battle action or value. Slots empty in both are
        /// ignored. It expects the character to be in the characters list and to have at least as
        /// many default runes as saved faces.
        /// </summary>
        private void InitializeVirtues(RunStatsData.RunData runData)
        {
            var currentLineIndex = -1;
            virtuesZoomables = new List<List<ZoomableInstance>>();
            var allSameStarting = true;
            var character = charactersData.charactersList.FirstOrDefault(a => a.CharacterName == runData.character);
            var defaultRunes = character.CharacterRunes.DefaultRunes;
            var runeFaceActionSaves = runData.runeSaves.RuneActionFaceSaves;

            for (var i = 0; i < runeFaceActionSaves.Count; i++)
            {
                if (defaultRunes[i].BattleAction == null && runeFaceActionSaves[i].BattleActionName == "")
                {
                    continue;
                }

                if (defaultRunes[i].BattleAction == null || defaultRunes[i].BattleAction.name != runeFaceActionSaves[i].BattleActionName || defaultRunes[i].ActionValue != runeFaceActionSaves[i].ActionValue)
                {
                    allSameStarting = false;
                }
            }

            if (allSameStarting)
            {
                virtuesParentTransform.gameObject.SetActive(false);
                return;
            }

            virtuesParentTransform.gameObject.SetActive(true);
            // Saved faces are displayed in reverse of their stored order.
            var reversedRuneFaceActionSaves = new List<RuneActionFaceSave>();
            for (var i = runeFaceActionSaves.Count - 1; i >= 0; i--)
            {
                reversedRuneFaceActionSaves.Add(runeFaceActionSaves[i]);
            }

            InitializeInfo(
                reversedRuneFaceActionSaves,
                virtuesParentTransform,
                firstVirtuesItemsTransform,
                virtueItemPrefab.name,
                virtueLayoutPrefab.name,
                virtueSpacing,
                titleVirtues.GetPreferredValues().x,
                item =>
                {
                    // A name that no longer resolves to a battle action is shown as the empty-slot
                    // action, with a blank face name and a value of -1.
                    var battleAction = battleActionsList.GetBattleAction(item.BattleActionName);
                    if (battleAction == null)
                    {
                        battleAction = emptyVirtueSlotAction;
                        item.FaceName = "";
                        item.ActionValue = -1;
                    }

                    return new Rune(item.FaceName, item.ActionValue, battleAction, -1, null);
                },
                (go, item, info, lineIndex) =>
                {
                    var runeInstance = go.GetComponent<RuneInstance>();
                    runeInstance.Initialize((Rune)info, null);
                    // Run a frame later on the shared coroutine handler, after the layout group
                    // has placed the item, so the position recorded is its laid-out one.
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                    {
                        runeInstance.SetEnabledPosition(runeInstance.transform.localPosition);
                        runeInstance.OnToggleActionButton(true);
                    });
                    if (currentLineIndex != lineIndex)
                    {
                        currentLineIndex++;
                        virtuesZoomables.Add(new List<ZoomableInstance>());
                    }
                    virtuesZoomables[currentLineIndex].Add(runeInstance);
                },
                null
            );
        }

        /// <summary>
        /// Shared row builder. It returns extra items and rows to the pool, then places items left
        /// to right, opening a pooled row whenever the running width reaches the limit. The running
        /// width starts at the title's preferred width, so the first row holds fewer items. Entries
        /// whose lookup gives null are skipped without using width. OnFinished receives every input
        /// entry, matched or not.
        /// </summary>
        private void
            InitializeInfo<T, T2>(List<T> items, Transform parent, RectTransform currentItems, string prefabObjName,
                string prefabLayoutName, float spacing, float titleWidth, OnCompareInfo<T2, T> compareInfo,
                Action<GameObject, object, object, int> OnInitializeObj, Action<List<T>> OnFinished)
        {
            // Child 0 of the first row and of the parent are kept; the loops end only because
            // StoreObject takes each child out of its parent, lowering childCount.
            while (currentItems.childCount > 1)
                PoolHandler.Instance.StoreObject(currentItems.GetChild(1).gameObject);
            while (parent.childCount > 1)
            {
                var child = parent.GetChild(1);
                while (child.childCount > 0)
                    PoolHandler.Instance.StoreObject(child.GetChild(0).gameObject);
                PoolHandler.Instance.StoreObject(child.gameObject);
            }

            var currentLineIndex = 0;
            // The first row is reused from the previous build, so its spacing is reset here; new
            // rows get the same spacing below.
            currentItems.GetComponent<HorizontalLayoutGroup>().spacing = spacing;

            // The row width limit holds one item slot back from the row, so
            // e.g. 16 slots of 55 allow 825 before wrapping.
            var rowWidthLimit = itemWidth * maxItemPerLine - itemWidth;
            // Worked example with the default limit of 1540 and a title 200 wide: the check runs
            // before each item, so the first row holds 25 items (200 + 55 × 25 ≥ 1540). Each later
            // row starts at 0 and holds 28.
            var rowWidth = titleWidth;
            for (var i = 0; i < items.Count; i++)
            {
                T2 info = compareInfo(items[i]);
                if (info == null) continue;
                
                if (rowWidth >= rowWidthLimit)
                {
                    currentItems = PoolHandler.Instance
                        .GetObject(prefabLayoutName, parent)
                        .GetComponent<RectTransform>();
                    currentItems.GetComponent<HorizontalLayoutGroup>().spacing = spacing;
                    rowWidth = 0;
                    currentLineIndex++;
                }

                var gameObject = PoolHandler.Instance.GetObject(prefabObjName, currentItems);
                // Width grows by itemWidth alone; spacing and the item's real size are not
                // counted.
                rowWidth += itemWidth;
                OnInitializeObj?.Invoke(gameObject, items[i], info, currentLineIndex);
            }

            OnFinished?.Invoke(items);
        }

        /// <summary>
        /// Writes the blessing count into the localized format string; the sentinel text below does
        /// the same with its own count.
        /// </summary>
        private void UpdateBlessingsCountText()
        {
            titleBlessings.text = string.Format(blessingLocalizedStringReference.GetLocalizedString(), blessingsCount);
        }

        private void UpdateSentinelsCountText()
        {
            titleSentinels.text = string.Format(sentinelsLocalizedStringReference.GetLocalizedString(), sentinelsCount);
        }

        /// <summary>
        /// Refills the dice grid: pooled items are returned, saved names are mapped to dice assets,
        /// forged copies are built, and the stacks are filtered, sorted and placed in rows of the
        /// grid's constraint count.
        /// </summary>
        private void InitializeDice(List<DiceSave> listDiceSave)
        {
            currentDiceItemsTransform = diceParentTransform.GetChild(1).GetComponent<RectTransform>();
            while (currentDiceItemsTransform.childCount > 0)
                PoolHandler.Instance.StoreObject(currentDiceItemsTransform.GetChild(0).gameObject);
            dicesOrderer = new List<DiceInfo>();
            for (var i = 0; i < listDiceSave.Count; i++)
            {
                // Three saved dice names are replaced with other names before the DIE suffix is
                // added for the lookup; saves with no matching dice are dropped.
                var dice = allPlayerDicesList.GetDice(listDiceSave[i].DiceName.Replace("darkenlightenment", "gloomyenlightenment").Replace("unstablescrapping", "enduringscrapping").Replace("overloadedrepair", "enduringrepair") + DIE);
                if (dice != null)
                {
                    var duplicatedDice = saveSystem.TryToCreateForgedDice(listDiceSave[i], dice, out var isForged);
                    // The copy from TryToCreateForgedDice is given the asset's dice name.
                    duplicatedDice.DiceName = dice.DiceName;

                    dicesOrderer.Add(new DiceInfo(duplicatedDice, listDiceSave[i].DiceAmount, isForged));
                }
            }

            // Sorts by each tier's position in orderDiceTiers. OrderBy keeps equal keys in input
            // order, so dice of one tier keep their saved order, and a tier missing from the list
            // gets -1 and sorts first.
            dicesOrderer = dicesOrderer
                .Where(a => a.dice.DiceTier != ignoreDiceTier)
                .Select(a => a)
                .OrderBy(a => orderDiceTiers.IndexOf(a.dice.DiceTier)).ToList();
            currentDiceItems = new List<List<ZoomableInstance>>();
            var currentLineIndex = -1;
            totalDiceCount = 0;
            var constraintCount = diceGridLayout.constraintCount;
            for (var i = 0; i < dicesOrderer.Count; i++)
            {
                var gameObject = PoolHandler.Instance.GetObject(diceItemPrefab.name, currentDiceItemsTransform);

                // Worked example with a constraint count of 8: items 0–7 fill row 0 and items 8–15
                // fill row 1, matching the grid's own wrapping so the row and column indexes match
                // the screen.
                if (i % constraintCount == 0)
                {
                    currentLineIndex++;
                    currentDiceItems.Add(new List<ZoomableInstance>());
                }

                var diceItem = gameObject.GetComponent<DiceItem>();
                diceItem.SetDice(dicesOrderer[i].dice, dicesOrderer[i].count, false, dicesOrderer[i].isForged, currentLineIndex, currentDiceItems[currentLineIndex].Count,
                    true);
                currentDiceItems[currentLineIndex].Add(diceItem);
                totalDiceCount += dicesOrderer[i].count;
            }

            runStatsDicePreviewCanvas.SetListDiceItems(currentDiceItems);
            UpdateDiceCountText();
        }

        /// <summary>
        /// Builds the dice title: the localized total, then "amount x tier" for each tier in
        /// orderDiceTiers with a nonzero amount, separated by two spaces. Example: tiers A, B, C
        /// with amounts 3, 0 and 2 give the total followed by "3 x A  2 x C".
        /// </summary>
        private void UpdateDiceCountText()
        {
            var diceCountText = string.Format(diceLocalizedStringReference.GetLocalizedString(), this.totalDiceCount);
            var diceTierCounters = new List<DiceTierCounter>();
            for (var i = 0; i < orderDiceTiers.Count; i++)
            {
                diceTierCounters.Add(new DiceTierCounter(orderDiceTiers[i], 0));
            }

            for (var i = 0; i < diceTierCounters.Count; i++)
            {
                var diceTierCounter = diceTierCounters[i];
                for (var j = 0; j < dicesOrderer.Count; j++)
                {
                    var diceInfo = dicesOrderer[j];
                    if (diceInfo.dice.DiceTier == diceTierCounter.diceTier)
                    {
                        diceTierCounter.diceTierAmount += diceInfo.count;
                    }
                }
            }

            // Walks backward so removing a counter does not shift the entries still to be checked.
            for (var i = diceTierCounters.Count - 1; i >= 0; i--)
            {
                var diceTierCounter = diceTierCounters[i];
                if (diceTierCounter.diceTierAmount == 0)
                {
                    diceTierCounters.Remove(diceTierCounter);
                }
            }
            // A space separates the total from the breakdown except in languages that ignore
            // spacing.
            if (!LanguagesIndexes.IsIgnoreSpacingOnSomeUI()) diceCountText += " ";

            for (var i = 0; i < diceTierCounters.Count; i++)
            {
                if (i >= 1) diceCountText += "  ";
                var diceTierCounter = diceTierCounters[i];
                diceCountText += $"{diceTierCounter.diceTierAmount} x {diceTierCounter.diceTier.GetLocalizedDiceTier()}";
            }

            titleDice.text = diceCountText;
        }

        /// <summary>
        /// Showing or hiding the tab only toggles the canvas; the content built earlier is kept.
        /// </summary>
        public void RunStatsTabPressed()
        {
            runstatsCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            runstatsCanvas.enabled = false;
        }

        /// <summary>
        /// Rebuilds runs from all stored data in reverse stored order, so the last stored run comes
        /// first, and lists the characters that appear in any run.
        /// </summary>
        private void ReloadCharacterDropdown()
        {
            runs = new List<RunStatsData.RunData>();
            for (var i = runStatsData.datas.Count - 1; i >= 0; i--)
            {
                runs.Add(runStatsData.datas[i]);
            }

            charactersHaveRuns = new List<string>();
            for (var i = 0; i < charactersData.charactersList.Length; i++)
            {
                if (runs.Find(a => a.character == charactersData.charactersList[i].CharacterName) != null)
                {
                    charactersHaveRuns.Add(charactersData.charactersList[i].LocalizedCharacterName);
                }
            }
        }

        /// <summary>
        /// SetValueWithoutNotify moves the selection without firing the dropdown's change callback;
        /// the run is then loaded directly.
        /// </summary>
        public void NextRunButton()
        {
            if (dateDropdown.value < dateDropdown.options.Count)
            {
                dateDropdown.SetValueWithoutNotify(dateDropdown.value +1);
                LoadRunDataByDateIndex(dateDropdown.value);
            }
        }
        
        public void PreviousRunButton()
        {
            if (dateDropdown.value > 0)
            {
                dateDropdown.SetValueWithoutNotify(dateDropdown.value - 1);
                LoadRunDataByDateIndex(dateDropdown.value);
            }
        }

        /// <summary>
        /// Rebuilds the localized dropdowns after a language change and keeps the selected
        /// character index. The CHARACTERS key is removed first because InitializeCharacterDropdown
        /// adds it with Dictionary.Add.
        /// </summary>
        public void OnLanguageChanged()
        {
            if (initialized)
            {
                ReloadCharacterDropdown();
                originalOptionsName.Remove(CHARACTERS);
                // Flipping the flag makes FilterRunStats rebuild the win/lose options in the new
                // language when the set of results is unchanged: a full list flips to false and is
                // rebuilt when two results exist, a single entry flips to true and is rebuilt when
                // one result exists.
                isOnVictoryAndDefeat = !isOnVictoryAndDefeat;
                InitializeCharacterDropdown(false);
                FilterRunStats();
                InitializeDateDropDown();
                LoadCurrentRun();
            }
        }

        /// <summary>
        /// One displayed dice stack: the dice used for display, its saved amount and whether it was
        /// forged.
        /// </summary>
        private struct DiceInfo
        {
            public readonly Dice dice;

            public readonly int count;

            public readonly bool isForged;

            public DiceInfo(Dice dice, int count, bool isForged)
            {
                this.dice = dice;
                this.count = count;
                this.isForged = isForged;
            }
        }

        /// <summary>
        /// A class rather than a struct so the counter taken from the list in UpdateDiceCountText
        /// is updated in place when amounts are added.
        /// </summary>
        private class DiceTierCounter
        {
            public DiceTier diceTier;

            public int diceTierAmount;

            public DiceTierCounter(DiceTier diceTier, int diceTierAmount)
            {
                this.diceTier = diceTier;
                this.diceTierAmount = diceTierAmount;
            }
        }

        /// <summary>
        /// Maps one saved entry to the data used to display it; InitializeInfo skips the entry when
        /// this returns null.
        /// </summary>
        private delegate T OnCompareInfo<T, T2>(T2 infoName);
    }
}
