/*
 * Builds and drives the daily-run setup panel. Populate clears the active run modifiers and has
 * the DailyRunHandler set up the run. It then fills in the date, a live countdown, the character
 * name, the rune corruption meter, and pooled dice and modifier items laid out in grid rows. For
 * joystick input, Update passes direction, select and cancel presses to a handler for the current
 * section. ChangeState moves the highlighted ZoomableInstance between sections using one shared
 * row and column cursor. Store hands runes, dice and modifiers back to storage and the pool, and
 * must run before Populate fills the grids again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using TMPro;
using GalreNia;
using GalreNia.Events;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using Astrea.DailyRun;

namespace Astrea
{
    public class DailyRunCanvas : MonoBehaviour
    {
        // ----- ----- ----- ----- Enums ----- ----- ----- -----

        #region Enums

        public enum StateEnum
        {
            /// <summary>
            /// Sections from top to bottom. Down moves CorruptionMeter, Dice, Modifiers,
            /// StartRunButton in that order, and up moves back, as wired in the Update* handlers.
            /// </summary>
            CorruptionMeter,
            Dice,
            Modifiers,
            StartRunButton,
        }

        #endregion


        // ----- ----- ----- ----- Fields ----- ----- ----- -----

        #region Fields - - Serialize

        [Header("Character")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup = default;
        [SerializeField] private TextMeshProUGUI dateText = default;
        [SerializeField] private TextMeshProUGUI timeLeftText = default;
        [SerializeField] private TextMeshProUGUI characterNameText = default;

        [Header("Corruption Meter")]
        [SerializeField] private PlayerHearts playerHearts = default;
        [SerializeField] private RunesPanel runesPanel = default;
        [SerializeField] private RunesPanelInitializer runesPanelInitializer = default;

        [Header("Dice")]
        [SerializeField] private HorizontalLayoutGroup diceHorizontalLayoutGroup = default;
        [SerializeField] private GameObject diceItemPrefab = default;
        [SerializeField] private TextMeshProUGUI diceNumberText = default;
        [SerializeField] private GridLayoutGroup diceItemsGridLayoutGroup = default;
        [SerializeField] private RunStatsDicePreviewCanvas runStatsDicePreviewCanvas = default;
        [SerializeField] private DailyRunPanelDicePreview dailyRunPanelDicePreview = default;

        [Header("Modifiers")]
        [SerializeField] private GameObject modifierPrefab = default;
        [SerializeField] private GridLayoutGroup modifiersGridLayoutGroup = default;

        [Header("Rebuild")]
        [SerializeField] private RectTransform dailyRunPanelRectTransform = default;

        [Header("Localized String")]
        [SerializeField] private LocalizedString diceLocalizedStringReference = default;

        [Header("Buttons")]
        [SerializeField] private Button backButton = default;
        [SerializeField] private Button startRunButton = default;
        [SerializeField] private ZoomableInstance startRunButtonZoomable = default;

        [Header("Data")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = default;
        [SerializeField] private PlayerDiceInventoryData dicePool = default;

        [Header("Events")]
        [SerializeField] private VoidEvent dailyRunOnResetClickEvent = default;
        [SerializeField] private VoidEvent onEnterDailyRunNewGamePanel = default;

        #endregion


        #region Fields - - Private

        /// <summary>
        /// Set one frame after Populate and cleared on hide. While false, Update and the
        /// input-change handler do nothing.
        /// </summary>
        private bool isOnDailyRunPanel = default;

        /// <summary>
        /// Column of the cursor within the current row. The corruption meter uses only this index,
        /// as a single row.
        /// </summary>
        private int indexCurrentElement = default;
        /// <summary>
        /// Row of the cursor within the current section's list of rows.
        /// </summary>
        private int indexCurrentLine = default;
        /// <summary>
        /// While true, Update ignores navigation so the dice preview keeps the input. It is set one
        /// frame after DailyRunDiceOnShowDicePreview and cleared by OnHideDicePreview or an
        /// input-device change.
        /// </summary>
        private bool isOnDicePreview = default;

        /// <summary>
        /// The countdown runs on the shared CoroutineHandler rather than on this component, so the
        /// handle is kept to stop it on hide or before a repopulate.
        /// </summary>
        private Coroutine updateTimeLeftCoroutine = default;

        /// <summary>
        /// Rows of dice items, each no longer than the grid's constraintCount. After PopulateDice
        /// there is always at least one row. That first row is empty when dice are hidden or the
        /// pool has no items.
        /// </summary>
        private List<List<ZoomableInstance>> diceZoomableInstanceList = default;

        /// <summary>
        /// Runes in reverse rune-index order, skipping empty slots, as built by
        /// InitializeCorruptionMeterList.
        /// </summary>
        private List<ZoomableInstance> corruptionMeterZoomableInstanceList = default;

        /// <summary>
        /// Rows of modifier items built the same way as the dice rows, in the sorted order of
        /// dailyRunModifiers.
        /// </summary>
        private List<List<ZoomableInstance>> modifiersZoomableInstanceList = default;

        /// <summary>
        /// The highlighted element. Every move calls OnMouseExit on the old one before OnMouseOver
        /// on the new one, so only one element shows as hovered.
        /// </summary>
        private ZoomableInstance currentZoomableInstance = default;

        private StateEnum currentState = default;

        /// <summary>
        /// While the new-game panel is open, Update and the input-change handler step aside.
        /// </summary>
        private bool isOnDailyRunNewGamePanel = default;
        /// <summary>
        /// Copy of the handler's modifiers, sorted by type for display. It is reassigned by the
        /// sort in PopulateModifiers.
        /// </summary>
        private List<RunModifier> dailyRunModifiers = default;

        #endregion


        #region Fields - - Propery

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;
        public List<List<ZoomableInstance>> DiceZoomableInstanceList => diceZoomableInstanceList;

        #endregion


        // ----- ----- ----- ----- Methods ----- ----- ----- -----

        #region Methods - - Monobehaviour

        private void Awake()
        {
            // The lists are created once here. Populate only clears and refills them, so Awake
            // must run before the first Populate.
            diceZoomableInstanceList = new List<List<ZoomableInstance>>();
            corruptionMeterZoomableInstanceList = new List<ZoomableInstance>();
            modifiersZoomableInstanceList = new List<List<ZoomableInstance>>();
            dailyRunModifiers = new List<RunModifier>();
        }

        #endregion


        #region Methods - - Operational

        /// <summary>
        /// The active run modifiers are cleared before SetupDailyRun, and the steps below read
        /// DailyRunHandler state such as StartingDateTime and DailyRunRunModifiers. That is why
        /// they run after the setup call. Populate does not store the old grid items itself;
        /// callers that repopulate call Store first. randomizeSeedDebug is passed straight to
        /// SetupDailyRun.
        /// </summary>
        public void Populate(bool randomizeSeedDebug = false)
        {
            ReferenceSingleton<AssetsReference>.Instance.RunModifiersHandler.ActiveRunModifiers.Clear();
            ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.SetupDailyRun(randomizeSeedDebug);

            InitializeCurrentDate();
            InitializeTimeLeft();
            InitializeCurrentCharacter();
            PopulateCorruptionMeter();
            PopulateDice();
            PopulateModifiers();

            // Rebuilds the panel layout a frame later, after the pooled dice and modifier items
            // have been parented into their grids.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(dailyRunPanelRectTransform);
            });

            // Enables input one frame later, so Update does not act in the same frame that
            // Populate ran.
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                isOnDailyRunPanel = true;
            });

            // Joystick users start on the first rune. ChangeState(CorruptionMeter) reads index 0,
            // so at least one rune must be present.
            if (inputManager.IsJoystickBeingUsed)
            {
                InvokeAlternatives.InvokeAfterFrame(this, delegate
                {
                    ChangeState(StateEnum.CorruptionMeter);
                });
            }
        }

        private void Update()
        {
            // Navigation below is joystick-only; mouse users interact with the elements directly.
            if (!inputManager.IsJoystickBeingUsed)
                return; 

            if (isOnDailyRunNewGamePanel)
                return;

            if (!isOnDailyRunPanel)
                return;


            if (isOnDicePreview)
                return;


            bool up = inputManager.GetVerticalAxisUp();
            bool down = inputManager.GetVerticalAxisDown();
            bool left = inputManager.GetHorizontalAxisLeft();
            bool right = inputManager.GetHorizontalAxisRight();
            bool select = inputManager.GetSelectButtonUp();
            bool cancel = inputManager.GetCancelButtonUp();

            // Each handler reads the same six flags. Within a handler, up takes priority over
            // down, then left, right, select and cancel, in that else-if order.
            switch (currentState)
            {
                case StateEnum.CorruptionMeter:

                    UpdateCorruptionMeter(up, down, left, right, select, cancel);

                    break;

                case StateEnum.Dice:

                    UpdateDice(up, down, left, right, select, cancel);

                    break;

                case StateEnum.Modifiers:

                    UpdateModifiers(up, down, left, right, select, cancel);

                    break;

                case StateEnum.StartRunButton:

                    UpdateRunButton(up, down, left, right, select, cancel);

                    break;
            }
        }

        /// <summary>
        /// isUp tells a section it is being entered from below, so it starts on its last row
        /// instead of its first. The old highlight is removed only for joystick users, matching the
        /// highlight added at the end.
        /// </summary>
        private void ChangeState(StateEnum newState, bool isUp = false)
        {
            if (currentZoomableInstance && inputManager.IsJoystickBeingUsed)
            {
                currentZoomableInstance.OnMouseExit();
            }

            switch (newState)
            {
                case StateEnum.CorruptionMeter:

                    indexCurrentLine = 0;
                    currentZoomableInstance = corruptionMeterZoomableInstanceList[0];

                    break;

                case StateEnum.Dice:

                    if (isUp)
                    {
                        indexCurrentLine = diceZoomableInstanceList.Count - 1;
                    }
                    else
                    {
                        indexCurrentLine = 0;
                    }


                    // Rows are only added when an item is about to go into them, so only a single
                    // first row can be empty. With no dice, going down skips from the corruption
                    // meter to Modifiers, and going up skips from Modifiers to the corruption
                    // meter. The recursive call sets the state, so this call returns early.
                    if (diceZoomableInstanceList[indexCurrentLine].Count == 0)
                    {
                        if (isUp)
                        {
                            ChangeState(StateEnum.CorruptionMeter, isUp);

                            return;
                        }

                        ChangeState(StateEnum.Modifiers, isUp);

                        return;
                    }


                    currentZoomableInstance = diceZoomableInstanceList[indexCurrentLine][0];

                    break;

                case StateEnum.Modifiers:

                    if (isUp)
                    {
                        indexCurrentLine = modifiersZoomableInstanceList.Count - 1;
                    }
                    else
                    {
                        indexCurrentLine = 0;
                    }
                    // No empty check here, so at least one modifier must exist before the cursor
                    // can enter this section.
                    currentZoomableInstance = modifiersZoomableInstanceList[indexCurrentLine][0];

                    break;

                case StateEnum.StartRunButton:

                    indexCurrentLine = 0;
                    currentZoomableInstance = startRunButtonZoomable;

                    break;
            }


            if (inputManager.IsJoystickBeingUsed)
            {
                currentZoomableInstance.OnMouseOver();
            }

            // Every section is entered on column 0. For example, leaving dice column 3 upward
            // lands on the first rune.
            indexCurrentElement = 0;
            currentState = newState;
        }

        /// <summary>
        /// Highlights the first rune and resets the column, but leaves currentState and
        /// currentZoomableInstance as they were.
        /// </summary>
        private void ResetNavigation()
        {
            indexCurrentElement = 0;

            corruptionMeterZoomableInstanceList[0].OnMouseOver();
        }

        /// <summary>
        /// Assumes a highlighted element exists. This holds for the joystick handlers, which only
        /// run after ChangeState has set one.
        /// </summary>
        private void SelectBackButton()
        {
            currentZoomableInstance.OnMouseExit();

            backButton.onClick.Invoke();
        }

        /// <summary>
        /// The null-conditional lets this run even when nothing has been highlighted yet.
        /// </summary>
        public void GoBack()
        {
            currentZoomableInstance?.OnMouseExit();
            backButton.onClick.Invoke();
        }

        /// <summary>
        /// Returns rune instances to storage and dice and modifier items to the pool. It runs
        /// before each repopulate and as the fade-out callback on hide.
        /// </summary>
        private void Store()
        {
            StoreCorruptionMeter();
            StoreDice();
            StoreModifiers();
        }

        private void InitializeCurrentDate()
        {
            DateTime currentDateTime = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.StartingDateTime;

            // Day and month are two digits, in day-month-year order, formatted with the invariant
            // culture so the digits and separators do not follow the player's locale.
            String dateTimeString = currentDateTime.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);

            Console.WriteLine(dateTimeString);

            dateText.text = dateTimeString;
        }

        private void InitializeTimeLeft()
        {
            updateTimeLeftCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(UpdateTimeLeftRoutine());
        }

        /// <summary>
        /// The localized abbreviations are read once, and the label is refreshed every second. For
        /// example, 3 h 7 min 9 s with the abbreviations h, m and s shows 03h 07m 09s. Only the
        /// Hours component of TimeSpan (0 to 23) is shown, so whole days are not displayed.
        /// </summary>
        private IEnumerator UpdateTimeLeftRoutine()
        {
            DailyRunHandler dailyRunHandler = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler;

            string hText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("HoursAbbreviation");
            string mText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MinutesAbbreviation");
            string sText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("SecondsAbbreviation");

            while (true)
            {
                TimeSpan timeLeft = dailyRunHandler.GetTimeLeft();

                int hours = timeLeft.Hours;
                int minutes = timeLeft.Minutes;
                int seconds = timeLeft.Seconds;

                timeLeftText.text = $"{hours:00}{hText} {minutes:00}{mText} {seconds:00}{sText}";

                // When the shown hours, minutes and seconds are all zero or below, the routine
                // waits one more second. It then stores the current items, stops itself and
                // repopulates for the next run. Populate starts a fresh countdown and replaces the
                // stored handle.
                if (hours <= 0 && minutes <= 0 && seconds <= 0)
                {
                    yield return new WaitForSeconds(1);

                    Store();

                    if (updateTimeLeftCoroutine != null)
                    {
                        ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(updateTimeLeftCoroutine);
                    }

                    Populate();

                    yield break;
                }

                yield return new WaitForSeconds(1);
            }
        }

        private void InitializeCurrentCharacter()
        {
            Character currentCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;

            characterNameText.text = currentCharacter.LocalizedCharacterName;
        }

        #endregion

        #region Methods - - Corruption Meter

        /// <summary>
        /// Resets both current and maximum hearts to the character's starting hearts before they
        /// are shown. Runes come from playerCurrentRunes. Null entries in runeInstances are empty
        /// slots and are skipped. Each present rune has its slot sprite hidden, its current local
        /// position recorded as its enabled position, and its action button toggled on.
        /// </summary>
        private void PopulateCorruptionMeter()
        {
            Character currentCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts = currentCharacter.StartingHearts;
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts = currentCharacter.StartingHearts;

            playerHearts.ShowMaxPlayerHeart();

            runesPanelInitializer.Initialize(playerCurrentRunes.Runes);

            List<RuneInstance> runeInstances = runesPanel.runeInstances;

            for (int runeIndex = 0; runeIndex < runeInstances.Count; runeIndex++)
            {
                RuneInstance runeInstance = runeInstances[runeIndex];

                if (runeInstance != null)
                {
                    if (runesPanel != null)
                    {
                        runesPanel.ToggleRuneSlotSprite(false, runeIndex);

                        runeInstance.SetEnabledPosition(runeInstance.gameObject.transform.localPosition);
                        runeInstance.OnToggleActionButton(true);
                    }
                }
            }


            InitializeCorruptionMeterList();
        }

        /// <summary>
        /// This is the top section, so up does nothing and down enters Dice. Left and right clamp
        /// at both ends: with 3 runes, pressing right on index 2 stays on 2. Because the list is in
        /// reverse rune-index order, index 0 is the highest-index rune. Select is ignored, and
        /// cancel only goes back when select is not also pressed.
        /// </summary>
        private void UpdateCorruptionMeter(bool up, bool down, bool left, bool right, bool select, bool cancel)
        {
            if (up)
            {
                
            }
            else if (down)
            {
                ChangeState(StateEnum.Dice);
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentElement--;

                if (indexCurrentElement < 0)
                {
                    indexCurrentElement = 0;
                }

                currentZoomableInstance = corruptionMeterZoomableInstanceList[indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentElement++;

                if (indexCurrentElement >= corruptionMeterZoomableInstanceList.Count)
                {
                    indexCurrentElement = corruptionMeterZoomableInstanceList.Count - 1;
                }

                currentZoomableInstance = corruptionMeterZoomableInstanceList[indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (!select)
            {
                if (cancel)
                {
                    SelectBackButton();
                }
            }
        }

        /// <summary>
        /// Disables the slot sprite of each occupied slot before the initializer moves the rune
        /// instances back to storage.
        /// </summary>
        public void StoreCorruptionMeter()
        {
            List<RuneInstance> runeInstances = runesPanel.runeInstances;

            for (int runeIndex = 0; runeIndex < runeInstances.Count; runeIndex++)
            {
                if (runeInstances[runeIndex] != null)
                {
                    runesPanel.DisableRuneSlotSprite(runeIndex);
                }
            }

            runesPanelInitializer.StorageRuneInstances();
        }

        /// <summary>
        /// Walks the runes from last to first, so runeInstances of A, null, C gives a navigation
        /// list of C then A.
        /// </summary>
        protected void InitializeCorruptionMeterList()
        {
            List<RuneInstance> runeInstances = runesPanel.runeInstances;

            corruptionMeterZoomableInstanceList.Clear();

            for (int runeIndex = runeInstances.Count - 1; runeIndex >= 0; runeIndex--)
            {
                if (runeInstances[runeIndex] != null)
                {
                    corruptionMeterZoomableInstanceList.Add(runeInstances[runeIndex]);
                }
            }
        }

        #endregion

        #region Methods - - Dice

        /// <summary>
        /// Places dice items into rows of constraintCount. With 4 per row and 6 inventory items,
        /// the rows hold 4 and 2, and the fifth item is given row 1, column 0. If any daily
        /// modifier hides dice, the whole dice group is deactivated and the list keeps only its one
        /// empty row. The dice text and the preview list are then left as they were.
        /// </summary>
        private void PopulateDice()
        {
            int elementIndex = 0;
            int maxElementsPerLine = diceItemsGridLayoutGroup.constraintCount;
            int lineIndex = 0;

            diceZoomableInstanceList.Clear();
            diceZoomableInstanceList.Add(new List<ZoomableInstance>());

            List<InventoryItem> inventoryItems = dicePool.InventoryItems;

            bool shouldHideDice = false;
            List<RunModifier> modifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.DailyRunRunModifiers;

            for (int i = 0; i < modifiers.Count; i++)
            {
                if (modifiers[i].HideDiceOnDailyRun)
                {
                    shouldHideDice = true;
                }
            }

            if (shouldHideDice)
            {
                diceHorizontalLayoutGroup.gameObject.SetActive(false);

                return;
            }

            diceHorizontalLayoutGroup.gameObject.SetActive(true);

            int maximumNumberOfDices = 0;
            for (int inventoryIndex = 0; inventoryIndex < inventoryItems.Count; inventoryIndex++)
            {
                if (elementIndex == maxElementsPerLine)
                {
                    elementIndex = 0;
                    diceZoomableInstanceList.Add(new List<ZoomableInstance>());
                    lineIndex++;
                }

                InventoryItem inventoryItem = inventoryItems[inventoryIndex];
                GameObject diceItemPooled = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceItemPrefab.name, diceItemsGridLayoutGroup.transform);
                // Each item gets this canvas plus its row and column, the same form of index that
                // SetNewDiceZoomable reads back from a DiceItem.
                diceItemPooled.GetComponent<DailyRunDiceItem>().SetDice(this, inventoryItem.dice, inventoryItem.amount, false, lineIndex, elementIndex);
                diceZoomableInstanceList[lineIndex].Add(diceItemPooled.GetComponent<ZoomableInstance>());

                // The count text sums amounts rather than items: amounts 2, 1 and 3 display 6.
                maximumNumberOfDices += inventoryItem.amount;

                elementIndex++;
            }

            diceNumberText.text = string.Format(diceLocalizedStringReference.GetLocalizedString(), maximumNumberOfDices);

            runStatsDicePreviewCanvas.SetListDiceItems(diceZoomableInstanceList);
        }

        /// <summary>
        /// The child count is read once and child 0 is taken each pass. This relies on StoreObject
        /// moving each object out of the grid, so the next child shifts to index 0.
        /// </summary>
        public void StoreDice()
        {
            Transform diceItemsGridLayoutGroupTransform = diceItemsGridLayoutGroup.transform;

            for (int i = 0, count = diceItemsGridLayoutGroupTransform.childCount; i < count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(diceItemsGridLayoutGroupTransform.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// Going up past row 0 enters the corruption meter, and going down past the last row enters
        /// Modifiers. Down clamps the column because only the last row can be short. With rows of 4
        /// and 2, down from column 3 lands on row 1, column 1. Up needs no clamp since earlier rows
        /// are full. Select clicks the Button on the highlighted dice item.
        /// </summary>
        private void UpdateDice(bool up, bool down, bool left, bool right, bool select, bool cancel)
        {
            if (up)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentLine--;

                if (indexCurrentLine < 0)
                {
                    ChangeState(StateEnum.CorruptionMeter, true);

                    return;
                }

                currentZoomableInstance = diceZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (down)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentLine++;

                if (indexCurrentLine >= diceZoomableInstanceList.Count)
                {
                    ChangeState(StateEnum.Modifiers);

                    return;
                }

                if (indexCurrentElement >= diceZoomableInstanceList[indexCurrentLine].Count)
                {
                    indexCurrentElement = diceZoomableInstanceList[indexCurrentLine].Count - 1;
                }

                currentZoomableInstance = diceZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentElement--;

                if (indexCurrentElement < 0)
                {
                    indexCurrentElement = 0;
                }

                currentZoomableInstance = diceZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentElement++;

                if (indexCurrentElement >= diceZoomableInstanceList[indexCurrentLine].Count)
                {
                    indexCurrentElement = diceZoomableInstanceList[indexCurrentLine].Count - 1;
                }

                currentZoomableInstance = diceZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (select)
            {
                currentZoomableInstance.GetComponent<Button>().onClick.Invoke();
            }
            else if (cancel)
            {
                SelectBackButton();
            }
        }

        /// <summary>
        /// Moves the cursor onto a given dice item without changing currentState. The item's
        /// LineIndex and ElementIndex must be valid for diceZoomableInstanceList.
        /// </summary>
        public void SetNewDiceZoomable(DiceItem diceItem)
        {
            currentZoomableInstance?.OnMouseExit();

            indexCurrentElement = diceItem.ElementIndex;
            indexCurrentLine = diceItem.LineIndex;

            currentZoomableInstance = diceZoomableInstanceList[indexCurrentLine][indexCurrentElement];

            currentZoomableInstance.OnMouseOver();
        }

        #endregion

        #region Methods - - Modifiers

        /// <summary>
        /// Modifiers are copied and sorted by the integer value of RunModifierType. OrderBy is
        /// stable, so modifiers of the same type keep the handler's order. The loop count comes
        /// from the handler's list, which has the same length as the sorted copy. Rows are filled
        /// the same way as the dice rows.
        /// </summary>
        private void PopulateModifiers()
        {
            modifiersZoomableInstanceList.Clear();
            modifiersZoomableInstanceList.Add(new List<ZoomableInstance>());

            int maxElementsPerLine = modifiersGridLayoutGroup.constraintCount;
            int currentElementCount = 0;
            int currentLineIndex = 0;
            List<RunModifier> modifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.DailyRunRunModifiers;

            dailyRunModifiers.Clear();

            for (int i = 0; i < modifiers.Count; i++)
            {
                dailyRunModifiers.Add(modifiers[i]);
            }

            dailyRunModifiers = dailyRunModifiers.OrderBy(a => (int)a.RunModifierType).ToList();
            
            int length = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.DailyRunRunModifiers.Count;

            for (int modifiersIndex = 0; modifiersIndex < length; modifiersIndex++)
            {
                if (currentElementCount == maxElementsPerLine)
                {
                    currentElementCount = 0;
                    modifiersZoomableInstanceList.Add(new List<ZoomableInstance>());
                    currentLineIndex++;
                }

                GameObject tempModifier = ReferenceSingleton<PoolHandler>.Instance.GetObject(modifierPrefab.name, modifiersGridLayoutGroup.transform);
                tempModifier.GetComponent<ModifierHorizontalLayout>().Populate(dailyRunModifiers[modifiersIndex], false);
                modifiersZoomableInstanceList[currentLineIndex].Add(tempModifier.GetComponentInChildren<ZoomableInstance>());

                currentElementCount++;
            }
        }

        /// <summary>
        /// Returns every modifier item to the pool, always taking child 0 for the same reason as
        /// StoreDice.
        /// </summary>
        public void StoreModifiers()
        {
            Transform modifiersGridLayoutGroupTransform = modifiersGridLayoutGroup.transform;

            for (int i = 0, count = modifiersGridLayoutGroupTransform.childCount; i < count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(modifiersGridLayoutGroupTransform.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// Going up past row 0 re-enters Dice on its last row, and going down past the last row
        /// reaches the start button. Only down needs a column clamp for a short last row. Select
        /// does nothing in this section.
        /// </summary>
        private void UpdateModifiers(bool up, bool down, bool left, bool right, bool select, bool cancel)
        {
            if (up)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentLine--;

                if (indexCurrentLine < 0)
                {
                    ChangeState(StateEnum.Dice, true);

                    return;
                }

                currentZoomableInstance = modifiersZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (down)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentLine++;

                if (indexCurrentLine >= modifiersZoomableInstanceList.Count)
                {
                    ChangeState(StateEnum.StartRunButton);

                    return;
                }

                if (indexCurrentElement >= modifiersZoomableInstanceList[indexCurrentLine].Count)
                {
                    indexCurrentElement = modifiersZoomableInstanceList[indexCurrentLine].Count - 1;
                }

                currentZoomableInstance = modifiersZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentElement--;

                if (indexCurrentElement < 0)
                {
                    indexCurrentElement = 0;
                }

                currentZoomableInstance = modifiersZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

                indexCurrentElement++;

                if (indexCurrentElement >= modifiersZoomableInstanceList[indexCurrentLine].Count)
                {
                    indexCurrentElement = modifiersZoomableInstanceList[indexCurrentLine].Count - 1;
                }

                currentZoomableInstance = modifiersZoomableInstanceList[indexCurrentLine][indexCurrentElement];

                currentZoomableInstance.OnMouseOver();
            }
            else if (!select)
            {
                if (cancel)
                {
                    SelectBackButton();
                }
            }
        }

        #endregion

        #region Methods - - Start Run

        /// <summary>
        /// The start button is the bottom section. Up returns to the last modifier row, sideways
        /// and down presses are ignored, and select drops the highlight before clicking start.
        /// </summary>
        private void UpdateRunButton(bool up, bool down, bool left, bool right, bool select, bool cancel)
        {
            if (up)
            {
                ChangeState(StateEnum.Modifiers, true);
            }
            else if (down || left || right)
            {
                
            }
            else if (select)
            {
                currentZoomableInstance.OnMouseExit();

                startRunButton.onClick.Invoke();
            }
            else if (cancel)
            {
                SelectBackButton();
            }
        }

        #endregion

        #region Methods - - Event

        /// <summary>
        /// On an input-device change while the panel is open, the highlight is cleared, the reset
        /// event is raised and the dice preview is closed. If the new device is a joystick, the
        /// cursor restarts on the first rune.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!isOnDailyRunPanel)
                return;

            if (isOnDailyRunNewGamePanel)
                return;

            if (currentZoomableInstance)
            {
                currentZoomableInstance.OnMouseExit();
            }


            dailyRunOnResetClickEvent.Raise();

            runStatsDicePreviewCanvas.OnHideDicePreview();
            isOnDicePreview = false;

            if (inputManager.IsJoystickBeingUsed)
            {
                ChangeState(StateEnum.CorruptionMeter);
            }
        }

        public void OnHideDailyRunCanvas()
        {
            // Store is passed as the fade callback, so items are returned to the pool once the
            // fade-out finishes rather than while still visible.
            fadeCanvasGroup.Fade(false, Store);

            ReferenceSingleton<AssetsReference>.Instance.GameController.SetIsDailyRun(false);

            isOnDailyRunPanel = false;

            if (updateTimeLeftCoroutine != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(updateTimeLeftCoroutine);
            }
        }

        public void OnShowDailyRunCanvas()
        {
            fadeCanvasGroup.Fade(true);

            Populate();
        }

        /// <summary>
        /// Returns early when no preview is open. Otherwise it closes the preview, raises the reset
        /// event and re-highlights the element that was current for joystick users.
        /// </summary>
        public void OnHideDicePreview()
        {
            if (!isOnDicePreview)
            {
                return;
            }

            dailyRunPanelDicePreview.OnHideDicePreview();
            isOnDicePreview = false;

            dailyRunOnResetClickEvent.Raise();

            if (inputManager.IsJoystickBeingUsed)
            {
                currentZoomableInstance.OnMouseOver();
            }
        }

        /// <summary>
        /// The preview flag is set one frame later, so Update still handles the current frame's
        /// input.
        /// </summary>
        public void DailyRunOnShowDicePreview(Dice dice)
        {
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                isOnDicePreview = true;
            });
        }

        /// <summary>
        /// Without a saved run seed key the daily run starts directly. Otherwise an event is raised
        /// to open the daily-run new-game panel instead.
        /// </summary>
        public void OnClickStartDailyRunButton()
        {
            if (!ReferenceSingleton<AssetsReference>.Instance.SaveSystem.HasRunSeedKey())
            {
                ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.StartDailyRunButtonPressed();
            }
            else
            {
                onEnterDailyRunNewGamePanel.Raise();
            }
        }

        public void OnEnterDailyRunNewGamePanel()
        {
            isOnDailyRunNewGamePanel = true;
        }

        /// <summary>
        /// The highlight is restored at once for joystick users. The flag is cleared a frame later,
        /// so Update keeps ignoring input for the rest of this frame.
        /// </summary>
        public void OnExitDailyRunNewGamePanel()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsedDynamicInput())
            {
                currentZoomableInstance.OnMouseOver();
            }

            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                isOnDailyRunNewGamePanel = false;
            });
        }

        /// <summary>
        /// Stores the current items and repopulates with randomizeSeedDebug set, which is passed on
        /// to SetupDailyRun.
        /// </summary>
        public void OnPopulateDailyRunDebug()
        {
            Store();
            Populate(true);
        }

        #endregion


        #region Methods - - Utility

        #endregion
    }
}
