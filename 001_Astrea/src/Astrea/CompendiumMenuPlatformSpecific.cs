/*
 * Drives joystick navigation for a three-tab compendium menu: dice (tab 0), blessings (tab 1) and
 * sentinels (tab 2). Start caches the canvases, the tab objects and the filter dropdown state,
 * then a coroutine refreshes the current tab and waits for the blessings grid to be populated.
 * Each frame, once initialized, while on the compendium and while a joystick is in use, Update
 * reads the axis and button edges once and lets a shoulder-button tab switch take the frame.
 * Otherwise it routes input to the active tab's handler and finally to the shared back/select
 * handling. Preview flags block list navigation while a dice or companion preview is open, and the
 * public button callbacks toggle isOnCompendium one frame late and restore or clear hover state
 * when the input device changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using DG.Tweening;
using GalreNia;
using UnityEngine.UI;
using System.Collections;

namespace Astrea
{
    /// <summary>
    /// Builds on PlatformSpecificUtility's selection helpers (ChangeSelectedItem, ClickItem,
    /// HoverItem, UnHoverItem, currentSelectedObject, currentZoomableInstance), so every focus
    /// change here goes through that shared selection state.
    /// </summary>
    public class CompendiumMenuPlatformSpecific : PlatformSpecificUtility
    {
        /// <summary>
        /// Resolved through the singleton on every access rather than stored in a field.
        /// </summary>
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        [SerializeField]
        private GameObject CompendiumPanel;

        [SerializeField]
        private GameObject BackButton;

        /// <summary>
        /// Tab indices match positions in SettingsTabObjects after SetupTabs sorts the tabs left to
        /// right, and they are compared against currentActiveTabIndex.
        /// </summary>
        private readonly int BLESSINGS_TAB = 1;
        private readonly int SENTINELS_TAB = 2;
        /// <summary>
        /// Length in seconds of the scrollbar tween started by ChangeActiveScrollBarValue.
        /// </summary>
        private const float SCROLL_SPEED_DURATION = 0.25f;

        /// <summary>
        /// Game objects of the three canvas state components, resolved once in InitialSetup.
        /// </summary>
        private GameObject CanvasDice, CanvasBlessings, CanvasSentinels;

        #region Canvas States Caching
        private DiceCanvas diceCanvasState;
        private BlessingsCanvas blessingsCanvasState;
        private SentinelsCanvas sentinelsCanvasState;
        /// <summary>
        /// Dropdowns found under the dice canvas; OnInputChangedToMouseToggleObjects hides each of
        /// them whenever the input device changes while on the compendium.
        /// </summary>
        private List<TMPro.TMP_Dropdown> dropdownObjects;
        #endregion

        #region Sentinels

        [SerializeField]
        private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;

        [SerializeField]
        private SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;

        [SerializeField]
        private ZoomableInstance switchBetweenDiceCompanionButtonZooomable;

        [SerializeField]
        private ZoomableInstance companionPreviewZoomableInstance;

        #endregion

        #region Tab Navigation
        /// <summary>
        /// Returns -1 while the tab cursor is inactive in the hierarchy, so none of the per-tab
        /// branches, which compare against 0, 1 or 2, run in that state.
        /// </summary>
        private int currentActiveTabIndex
        {
            get
            {
                if (!tabCursor.gameObject.activeInHierarchy)
                    return -1;
                return tabCursor.GetItemCursor();
            }
        }
        /// <summary>
        /// Tab objects sorted by world x, so index 0 is the leftmost tab.
        /// </summary>
        GameObject[] SettingsTabObjects;
        GalreNia.SettingsTabCursor tabCursor;
        /// <summary>
        /// Holds the tab index as it stood at the start of this frame's navigation; Update
        /// overwrites it before HandleTabNavigation, so a switch is detected only when a shoulder
        /// press moves the index away from it.
        /// </summary>
        int lastTabIndex = 0;
        #endregion

        #region Filter
        /// <summary>
        /// Index of the dice tab; the dropdown and dice-list handling in Update only runs when
        /// currentActiveTabIndex equals this.
        /// </summary>
        readonly int DICE_TAB = 0;

        private TMP_Text characterFilterLabel;
        private TMP_Text diceTypeFilterLabel;
        /// <summary>
        /// Label colour captured from the character filter in SetupDropdowns; Update restores both
        /// labels to it every frame before whitening the focused dropdown's label.
        /// </summary>
        private Color defaultDropdownLabelColor;
        /// <summary>
        /// Previous frame's filter values; a difference in Update means the filter changed and
        /// diceItemsIndex is reset to 0.
        /// </summary>
        private int lastCharacterFilterValue;
        private int lastDiceTypeFilterDropdown;

        [SerializeField]
        private TMPro.TMP_Dropdown characterFilterDropdown, diceTypeFilterDropdown;
    
        //When Joystick is being used, pressing up while on the first dice item selects Dropdown object from Dice Panel. This can only happen if the Dice tab is currently visible
        #endregion

        #region Dice Panel
        private CompendiumDicePreview dicePreview;
        DiceItem[] diceItems;
        /// <summary>
        /// Index into diceItems, clamped to 0..Length-1 on every move and reset to 0 when a filter
        /// changes or the dice list length changes.
        /// </summary>
        [ShowNonSerializedField] int diceItemsIndex = 0;  
        #endregion

        #region Sentinels Panel
        private CompendiumSentinelsPreviewCanvas sentinelPreview;
        GameObject[] sentinelPreviewObjects;
        UnityEngine.UI.Button[] sentinelPreviewButtons;
        SentinelItem[] sentinelItems;
        int sentinelItemsIndex = 0;
        #endregion

        #region Scrollbar
        /// <summary>
        /// Scrollbar of whichever canvas was cached last; each Update*CanvasCache method replaces
        /// it.
        /// </summary>
        private UnityEngine.UI.Scrollbar activeScrollbar;

        /// <summary>
        /// Tweens from the scrollbar's current value to the target, and OnComplete writes the
        /// target again so the bar finishes exactly on it.
        /// </summary>
        void ChangeActiveScrollBarValue(float newScrollValue)
        {
            DOTween.To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue, SCROLL_SPEED_DURATION).OnComplete(() => activeScrollbar.value = newScrollValue);
        }
        #endregion

        #region Blessing Panel
        /// <summary>
        /// Currently focused blessing in the grid; it is the reference point for
        /// TryFindNearestBlessing when moving between rows.
        /// </summary>
        GameObject selectedBlessing;
        /// <summary>
        /// First blessing of the first row and last blessing of the last row, captured on the first
        /// blessings refresh and used as the y endpoints that map a blessing's height to a scroll
        /// value.
        /// </summary>
        GameObject topBlessing;
        GameObject bottomBlessing;
        #endregion

        #region Inspect verification
        /// <summary>
        /// While either preview flag is set, the tab handlers return true and HandleItemSelection
        /// returns early, so list navigation, back and select are blocked; isDicePreviewActive is
        /// also used on the sentinels tab.
        /// </summary>
        [ShowNonSerializedField] bool isCompanionPreviewActive;
        [ShowNonSerializedField] bool isDicePreviewActive;
        #endregion

        /// <summary>
        /// Row and column into ListAllBlessingsStateComponents; both persist across tab switches,
        /// so returning to blessings re-focuses the same cell.
        /// </summary>
        private int lineBlessingIndex;
        private int blessingIndex;
        /// <summary>
        /// Set only by RoutineInitialize once the blessings canvas is populated; Update does
        /// nothing before then.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Toggled one frame after the compendium open and back buttons through InvokeAfterFrame;
        /// Update and MouseOverCurrentItem do nothing while it is false.
        /// </summary>
        private bool isOnCompendium;
        /// <summary>
        /// Order matters: InitialSetup caches the canvases that UpdateTab, started from Initialize,
        /// reads, and SetupDropdowns must capture the labels before Update recolours them.
        /// </summary>
        void Start()
        {
            InitialSetup();
            SetupTabs();
            SetupDropdowns();
            Initialize();
        }

        void Initialize()
        {
            StartCoroutine(RoutineInitialize());
        }

        /// <summary>
        /// Finds the tab cursor, records the starting tab, refreshes that tab's cache, then yields
        /// every frame until the blessings canvas reports IsPopulated before enabling Update.
        /// </summary>
        IEnumerator RoutineInitialize()
        {
            // Must be assigned before currentActiveTabIndex is read, because that property
            // dereferences tabCursor.
            tabCursor = CompendiumPanel.GetComponentInChildren<SettingsTabCursor>();
            lastTabIndex = currentActiveTabIndex;
            UpdateTab();

            yield return new WaitUntil(() => blessingsCanvasState.IsPopulated);
            isInitialized = true;
        }

        /// <summary>
        /// Seeds the change-detection values with the current filter values and takes each
        /// dropdown's first TMP_Text child as the label whose colour Update changes.
        /// </summary>
        void SetupDropdowns()
        {
            lastCharacterFilterValue = characterFilterDropdown.value;
            lastDiceTypeFilterDropdown = diceTypeFilterDropdown.value;
            characterFilterLabel = characterFilterDropdown.GetComponentInChildren<TMP_Text>();
            diceTypeFilterLabel = diceTypeFilterDropdown.GetComponentInChildren<TMP_Text>();
            defaultDropdownLabelColor = characterFilterLabel.color;
        }

        /// <summary>
        /// Collects each SettingsTabItem under the panel and sorts them by world x, so array order
        /// matches the on-screen left-to-right order and the tab constants.
        /// </summary>
        void SetupTabs()
        {
            SettingsTabItem[] settingsTabItems = CompendiumPanel.GetComponentsInChildren<SettingsTabItem>();
            SettingsTabObjects = new GameObject[settingsTabItems.Length];
            for (int i = 0; i < settingsTabItems.Length; i++)
            {
                SettingsTabObjects[i] = settingsTabItems[i].gameObject;
            }
            SettingsTabObjects = SettingsTabObjects.OrderBy((GameObject c) => c.transform.position.x).ToArray();
        }

        /// <summary>
        /// The canvas state lookups pass includeInactive true, so they succeed even when those
        /// canvases are hidden; the dropdown and dice preview lookups use the default, which only
        /// finds active objects.
        /// </summary>
        void InitialSetup()
        {
            diceCanvasState = CompendiumPanel.GetComponentInChildren<DiceCanvas>(true);
            sentinelsCanvasState = CompendiumPanel.GetComponentInChildren<SentinelsCanvas>(true);
            blessingsCanvasState = CompendiumPanel.GetComponentInChildren<BlessingsCanvas>(true);
            CanvasDice = diceCanvasState.gameObject;

            dropdownObjects = new List<TMPro.TMP_Dropdown>();
            TMPro.TMP_Dropdown[] tmpDropDowns = CanvasDice.GetComponentsInChildren<TMPro.TMP_Dropdown>();
            if (tmpDropDowns != null)
                dropdownObjects.AddRange(tmpDropDowns);

            CanvasSentinels = sentinelsCanvasState.gameObject;
            CanvasBlessings = blessingsCanvasState.gameObject;
            dicePreview = CompendiumPanel.GetComponentInChildren<CompendiumDicePreview>();

        }

        /// <summary>
        /// Bails out unless initialized, on the compendium and driven by a joystick, so mouse use
        /// never goes through this navigation.
        /// </summary>
        void Update()
        {
            if (!isInitialized)
                return;

            if (!isOnCompendium)
                return;

            if (!inputManager.IsJoystickBeingUsed)
                return;

            // When the dice list is populated and its count no longer matches the cached array,
            // the cache is rebuilt from index 0; diceItems must already be non-null, so this only
            // runs after a first cache and not after the sentinels tab clears it.
            if (currentActiveTabIndex == DICE_TAB && diceCanvasState.IsDiceListPopulated() && diceItems != null && diceItems.Length != diceCanvasState.GetCurrentDiceItems())
            {
                diceItemsIndex = 0;
                UpdateDiceCanvasCache();
            }

            else if (currentActiveTabIndex == DICE_TAB)
            {
                // A filter change resets the index only; a change in list length is picked up by
                // the count check above on a later frame.
                if (lastCharacterFilterValue != characterFilterDropdown.value || lastDiceTypeFilterDropdown != diceTypeFilterDropdown.value)
                {
                    diceItemsIndex = 0;
                }
            }

            // Stored before the handlers run, so the next frame compares against this frame's
            // values.
            lastTabIndex = currentActiveTabIndex;
            lastCharacterFilterValue = characterFilterDropdown.value;
            lastDiceTypeFilterDropdown = diceTypeFilterDropdown.value;

            // Both labels go back to the default colour, then only the label of the focused
            // dropdown is set to white.
            characterFilterLabel.color = defaultDropdownLabelColor;
            diceTypeFilterLabel.color = defaultDropdownLabelColor;
            // Computed once so tab navigation, the dice handler and item selection all see the
            // same expanded state this frame.
            bool dropdownsExpanded = AnyDropdownsExpanded();
            if (currentSelectedObject == characterFilterDropdown.gameObject)
            {
                characterFilterLabel.color = Color.white;
            }
            if (currentSelectedObject == diceTypeFilterDropdown.gameObject)
            {
                diceTypeFilterLabel.color = Color.white;
            }

            // Edge-triggered reads are taken once and passed to the handlers; some handlers also
            // query other buttons directly.
            var axisUp = inputManager.GetVerticalAxisUp();
            var axisDown = inputManager.GetVerticalAxisDown();
            var axisLeft = inputManager.GetHorizontalAxisLeft();
            var axisRight = inputManager.GetHorizontalAxisRight();
            var select = inputManager.GetSelectButtonUp();

            // A tab switch consumes the whole frame so the new tab's handler does not act on the
            // same press.
            if (HandleTabNavigation(dropdownsExpanded))
                return;

            // Skipped while a filter dropdown list is open, leaving the joystick to the dropdown.
            if (currentActiveTabIndex == DICE_TAB && !dropdownsExpanded)
            {
                if (HandleDiceTab(axisUp, axisDown, axisRight, select, axisLeft))
                    return;
            }

            else if (currentActiveTabIndex == BLESSINGS_TAB)
            {
                HandleBlessingTab(axisUp, axisRight, axisDown, axisLeft);
            }

            else if (currentActiveTabIndex == SENTINELS_TAB)
            {
                if (HandleSentinelTab(select, axisUp, axisDown, axisRight, axisLeft))
                    return;
            }

            // Reached after the blessings handler every time, and after the dice or sentinels
            // handler only when they return false.
            HandleItemSelection(dropdownsExpanded, select);
        }

        /// <summary>
        /// Returns true when it consumed the frame, which stops Update before HandleItemSelection.
        /// </summary>
        bool HandleDiceTab(bool axisUp, bool axisDown, bool axisRight, bool select, bool axisLeft)
        {
            if (isDicePreviewActive)
            {
                DicePreviewJoystickInput diceJoystickInput = inputManager.GetDicePreviewJoystickInput();

                // The preview closes on left when the selected face is 0 or 5, or on the
                // cancel/inspect/play button; focus then returns to the dice item at
                // diceItemsIndex.
                if ((inputManager.GetHorizontalAxisLeft() && (diceJoystickInput.SelectedDiceFaceIndex() == 0 || diceJoystickInput.SelectedDiceFaceIndex() == 5)) || inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    inputManager.DisableDicePreviewJoystickInput();
                    isDicePreviewActive = false;

                    inputManager.MoveToNextZoomableInstance(diceItems[diceItemsIndex]);
                    return true;
                }

                else if (inputManager.GetPlayButtonUp())
                {
                    ChangeSelectedItem(characterFilterDropdown.gameObject);
                    diceItems[diceItemsIndex].ResetClick();
                    inputManager.DisableDicePreviewJoystickInput();
                    isDicePreviewActive = false;
                }
                //block any inputs while preview is active
                return true;
            }
            //Dice tab is visible and active, or buttons for switching characters are visible and inactive
            if (IsDiceItemSelected())
            {
                // Up on the first item leaves the list for the character filter dropdown; any
                // other vertical press moves within the list.
                if (axisUp | axisDown)
                {
                    if (axisUp && diceItemsIndex == 0)
                    {
                        ChangeSelectedItem(characterFilterDropdown.gameObject);
                        diceItems[diceItemsIndex].ResetClick();
                    }
                    else
                    {
                        // The old item is un-hovered before the index changes, so only one item
                        // shows the hover state.
                        diceItems[diceItemsIndex].OnMouseExit();

                        if (axisUp)
                        {
                            diceItemsIndex--;
                            // Clamping keeps the index in range, e.g. with 3 items, down on index
                            // 2 stays at 2 and up on index 0 cannot reach here.
                            diceItemsIndex = Math.Max(diceItemsIndex, 0);
                        }

                        else if (axisDown)
                        {
                            diceItemsIndex++;
                            diceItemsIndex = Math.Min(diceItemsIndex, diceItems.Length - 1);
                        }

                        if (activeScrollbar != null)
                        {
                            // The scrollbar runs from 1 at the top to 0 at the bottom, so the
                            // index is inverted. With 5 items, index 0 gives 1, index 2 gives 0.5
                            // and index 4 gives 0. With a single item the value stays at 1.
                            float newValue = diceItems.Length > 1 ? 1f - ((float)diceItemsIndex / (float)(diceItems.Length - 1)) : 1f;
                            ChangeActiveScrollBarValue(newValue);
                        }

                        // The new item is both selected and clicked, matching what
                        // UpdateDiceCanvasCache does on a refresh.
                        ChangeSelectedItem(diceItems[diceItemsIndex].gameObject);
                        ClickItem(diceItems[diceItemsIndex].gameObject);
                        return true;
                    }
                }
                else if (axisRight || select || inputManager.GetInspectButtonUp())
                {
                    // Only discovered dice open the preview; for other states right, select and
                    // inspect do nothing.
                    if (dicePreview.CurrentCompendiumStateClickedDice == CompendiumItemState.Discovered)
                    {
                        inputManager.InitializeDicePreviewJoystickInput(false, dicePreview.GetDicePreview(), false);
                        isDicePreviewActive = true;
                    }
                }
                //equivalent to fight button 
                else if (inputManager.GetPlayButtonUp())
                {
                    ChangeSelectedItem(characterFilterDropdown.gameObject);
                    diceItems[diceItemsIndex].ResetClick();
                }
            }
            else
            {
                // While a filter dropdown has focus, down returns to the current dice item, and
                // left or right only moves between the two dropdowns.
                if (currentSelectedObject == characterFilterDropdown.gameObject || currentSelectedObject == diceTypeFilterDropdown.gameObject)
                {
                    if (axisDown)
                    {
                        ChangeSelectedItem(diceItems[diceItemsIndex].gameObject);
                        ClickItem(diceItems[diceItemsIndex].gameObject);
                    }
                    else if (axisRight && currentSelectedObject == characterFilterDropdown.gameObject)
                        ChangeSelectedItem(diceTypeFilterDropdown.gameObject);
                    else if (axisLeft && currentSelectedObject == diceTypeFilterDropdown.gameObject)
                        ChangeSelectedItem(characterFilterDropdown.gameObject);
                }
            }

            return false;
        }

        /// <summary>
        /// Up and down change rows and left and right change columns; at an edge the index is
        /// clamped and the cell at the clamped position is chosen. For example, up on row 0 makes
        /// the row -1, resets it to 0 and re-picks [0][blessingIndex].
        /// </summary>
        void HandleBlessingTab(bool axisUp, bool axisRight, bool axisDown, bool axisLeft)
        {
            GameObject nextZoomableInstance = null;
            if (axisUp)
            {
                lineBlessingIndex--;

                if (lineBlessingIndex < 0)
                {
                    lineBlessingIndex = 0;
                    nextZoomableInstance = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
                }
                else
                {
                    // Inside the grid, the new row is searched for the blessing closest in world
                    // space to the current one, since rows need not share column positions.
                    nextZoomableInstance = TryFindNearestBlessing(selectedBlessing, false);
                }
            }
            else if (axisDown)
            {
                lineBlessingIndex++;

                if (lineBlessingIndex >= blessingsCanvasState.ListAllBlessingsStateComponents.Count)
                {
                    lineBlessingIndex = blessingsCanvasState.ListAllBlessingsStateComponents.Count - 1;
                    nextZoomableInstance = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
                }
                else
                {
                    nextZoomableInstance = TryFindNearestBlessing(selectedBlessing, true);
                }
            }
            else if (axisLeft)
            {
                blessingIndex--;

                if (blessingIndex < 0)
                {
                    blessingIndex = 0;
                }
                nextZoomableInstance = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
            }
            else if (axisRight)
            {
                blessingIndex++;

                if (blessingIndex >= blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex].Count)
                {
                    // Clamps to the last column of the current row, e.g. right on column 4 of a
                    // 5-item row stays at 4.
                    blessingIndex = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex].Count - 1;
                }
                nextZoomableInstance = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
            }

            // Nothing is selected or scrolled when no direction was pressed.
            if (nextZoomableInstance != null)
            {
                selectedBlessing = nextZoomableInstance;
                ChangeSelectedItem(nextZoomableInstance);

                // Maps the blessing's height between the top and bottom blessings to a scroll
                // value. With top y 10, bottom y -10 and the selection at y 0, the quotient is
                // 10/20 = 0.5 and the value is 0.5; the top blessing gives 1 and the bottom one 0.
                float dividend = topBlessing.transform.position.y - currentSelectedObject.transform.position.y;
                float divisor = topBlessing.transform.position.y - bottomBlessing.transform.position.y;
                float quotient = dividend / divisor;
                float clampedValue = 1f - quotient;

                ChangeActiveScrollBarValue(clampedValue);
            }
        }

        /// <summary>
        /// Scans every blessing on the row already chosen by the caller and sets blessingIndex to
        /// the nearest one; if the row is empty, the row change is undone and the current blessing
        /// is returned.
        /// </summary>
        GameObject TryFindNearestBlessing(GameObject currentBlessing, bool isDown)
        {
            GameObject nextZoomableInstance = null;
            float closestDistance = float.MaxValue;

            List<BlessingStateComponent> blessingsOnCurrentLine = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex];

            for (int i = 0; i < blessingsOnCurrentLine.Count; i++)
            {
                float distance = Vector3.Distance(currentBlessing.transform.position, blessingsOnCurrentLine[i].transform.position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    blessingIndex = i;
                    nextZoomableInstance = blessingsOnCurrentLine[i].gameObject;
                }
            }

            if (nextZoomableInstance != null)
            {
                return nextZoomableInstance;
            }
            else
            {
                if (isDown)
                    lineBlessingIndex--;
                else
                    lineBlessingIndex++;

                return currentBlessing;
            }
        }

        /// <summary>
        /// Handles three states in order: a dice preview opened from the companion preview, the
        /// companion preview alone, and plain list navigation; the two preview states always return
        /// true.
        /// </summary>
        bool HandleSentinelTab(bool select, bool axisUp, bool axisDown, bool axisRight, bool axisLeft)
        {
            if (isDicePreviewActive)
            {
                // The detail-button input is driven every frame while the preview is open.
                shopRewardCompanionPreviewJoystickInput.DetailButtonInput(companionPreviewZoomableInstance, switchBetweenDiceCompanionButton.ShowingCompanion, true);
                DicePreviewJoystickInput diceJoystickInput = inputManager.GetDicePreviewJoystickInput();

                // Same exit rule as the dice tab; DisableInspect closes the inspect view, both
                // flags are cleared and focus returns to the sentinel item.
                if ((inputManager.GetHorizontalAxisLeft() && (diceJoystickInput.SelectedDiceFaceIndex() == 0 || diceJoystickInput.SelectedDiceFaceIndex() == 5)) || inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    CompanionRewardInstance companionRewardInstance = companionPreviewZoomableInstance.GetComponent<CompanionRewardInstance>();
                    var unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();
                    shopRewardCompanionPreviewJoystickInput.DisableInspect(switchBetweenDiceCompanionButton.ShowingCompanion, true, companionRewardInstance, unitEffectsJoystickInput);
                    isDicePreviewActive = false;
                    isCompanionPreviewActive = false;

                    inputManager.MoveToNextZoomableInstance(sentinelItems[sentinelItemsIndex]);
                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    CompanionRewardInstance companionRewardInstance = companionPreviewZoomableInstance.GetComponent<CompanionRewardInstance>();
                    var unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();

                    if (unitEffectsJoystickInput.enabled)
                    {
                        if (unitEffectsJoystickInput.CurrentEffectInstanceIndex == 0)
                        {

                            shopRewardCompanionPreviewJoystickInput.DisableInspect(switchBetweenDiceCompanionButton.ShowingCompanion, true, companionRewardInstance, unitEffectsJoystickInput);
                            isDicePreviewActive = false;
                            isCompanionPreviewActive = false;

                            inputManager.MoveToNextZoomableInstance(sentinelItems[sentinelItemsIndex]);
                            return true;
                        }
                    }
                }
                //block any inputs while preview is active
                return true;
            }
            // Never set to true below, so list navigation falls through to HandleItemSelection in
            // Update.
            bool blockInputs = false;
            if (isCompanionPreviewActive)
            {
                shopRewardCompanionPreviewJoystickInput.DetailButtonInput(companionPreviewZoomableInstance, switchBetweenDiceCompanionButton.ShowingCompanion, true);

                // This exit clears the flag and moves focus back to the sentinel item without
                // calling DisableInspect.
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    isCompanionPreviewActive = false;
                    inputManager.MoveToNextZoomableInstance(sentinelItems[sentinelItemsIndex]);
                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    CompanionRewardInstance companionRewardInstance = companionPreviewZoomableInstance.GetComponent<CompanionRewardInstance>();
                    var unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();

                    // Left with the effects list past its first entry belongs to that list, so the
                    // preview stays open.
                    if (unitEffectsJoystickInput.enabled && unitEffectsJoystickInput.CurrentEffectInstanceIndex > 0)
                        return true;

                    shopRewardCompanionPreviewJoystickInput.DisableInspect(switchBetweenDiceCompanionButton.ShowingCompanion, true, companionRewardInstance, unitEffectsJoystickInput);
                    isCompanionPreviewActive = false;
                }
                return true;
            }

            //Dice and sentinel buttons are visible and active
            else
            {
                //switching companion to dice or vice-versa
                if (inputManager.GetPlayButtonUp())
                {
                    switchBetweenDiceCompanionButton.PressButton();
                }

                else if (IsSentinelItemSelected())
                {
                    // Select or inspect on a discovered sentinel clicks it, then opens its
                    // details.
                    if (select || inputManager.GetInspectButtonUp())
                    {
                        if (sentinelItems[sentinelItemsIndex].CompendiumItemState == CompendiumItemState.Discovered)
                        {
                            //open Sentinel details
                            sentinelItems[sentinelItemsIndex].OnClick();
                            InitializeSentinelPreview();
                        }
                    }
                    else if (axisUp | axisDown)
                    {
                        sentinelItems[sentinelItemsIndex].OnMouseExit();

                        if (axisUp)
                        {
                            sentinelItemsIndex--;
                            sentinelItemsIndex = Math.Max(sentinelItemsIndex, 0);
                        }

                        else if (axisDown)
                        {
                            sentinelItemsIndex++;
                            sentinelItemsIndex = Math.Min(sentinelItemsIndex, sentinelItems.Length - 1);
                        }

                        // Same inverted mapping as the dice list: with 3 sentinels, index 1 gives
                        // 1 - 1/2 = 0.5.
                        float newValue = 1f - ((float)sentinelItemsIndex / (float)(sentinelItems.Length - 1));
                        ChangeActiveScrollBarValue(newValue);

                        ChangeSelectedItem(sentinelItems[sentinelItemsIndex].gameObject);
                        ClickItem(sentinelItems[sentinelItemsIndex].gameObject);

                    }
                    else if (axisRight)
                    {
                        ChangeSelectedItem(sentinelItems[sentinelItemsIndex].gameObject);
                        if (sentinelItems[sentinelItemsIndex].CompendiumItemState == CompendiumItemState.Discovered)
                        {
                            //open Sentinel details
                            InitializeSentinelPreview();
                        }
                        else
                        {
                            sentinelItems[sentinelItemsIndex].ResetClick();
                            sentinelItems[sentinelItemsIndex].OnMouseOver();
                            sentinelItems[sentinelItemsIndex].OnClick();
                        }
                    }
                }
            }
            return blockInputs;
        }

        /// <summary>
        /// Shoulder buttons step one tab within 0..Length-1 (right on the last tab does nothing)
        /// and are ignored while a companion preview is open.
        /// </summary>
        bool HandleTabNavigation(bool dropdownsExpanded)
        {
            if (isCompanionPreviewActive)
                return false;

            int currentTab = currentActiveTabIndex;
            if (inputManager.GetLeftShoulderButtonUp() && currentTab > 0)
            {
                currentTab--;
            }
            else if (inputManager.GetRightShoulderButtonUp() && currentTab < SettingsTabObjects.Length - 1)
            {
                currentTab++;
            }

            if (lastTabIndex != currentTab)
            {
                inputManager.FadeHighlight(null);
                // currentActiveTabIndex still reflects the tab being left here, because the new
                // tab is only clicked below, so this closes an open dice preview or dropdown on
                // the dice tab.
                if (currentActiveTabIndex == DICE_TAB)
                {
                    if (isDicePreviewActive)
                    {
                        inputManager.DisableDicePreviewJoystickInput();
                        isDicePreviewActive = false;
                    }
                    else if (dropdownsExpanded)
                    {
                        inputManager.DropdownJoystickInput.HideAndDisableInputDropdown();
                    }
                }
                // lastTabIndex is -1 when the cursor was hidden; the guard avoids indexing the
                // array with it.
                if (lastTabIndex != -1)
                {
                    UnHoverItem(SettingsTabObjects[lastTabIndex]);
                }

                var tabObject = SettingsTabObjects[currentTab];
                HoverItem(tabObject);
                // UpdateTab runs after the click so that its cache refresh reads the tab the click
                // selected.
                ClickItem(tabObject);
                UpdateTab();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing while a preview is open; otherwise cancel or start triggers the back button
        /// and select clicks the focused object.
        /// </summary>
        void HandleItemSelection(bool dropdownsExpanded, bool select)
        {
            if (isCompanionPreviewActive)
                return;

            if (isDicePreviewActive)
                return;

            if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp())
            {
                if (!dropdownsExpanded)
                {
                    // The back button is invoked a frame later, and only when no dropdown is
                    // expanded, so an open dropdown takes the cancel press.
                    InvokeAlternatives.InvokeAfterFrame(this, () => {
                        BackButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    });

                    // On the blessings tab the focused blessing is un-hovered right away, before
                    // the delayed back click.
                    if (currentActiveTabIndex == BLESSINGS_TAB)
                    {
                        currentSelectedObject.GetComponent<ZoomableInstance>().OnMouseExit();
                    }
                }
            }

            if (select)
            {
                ClickItem(currentSelectedObject);
            }
        }

        /// <summary>
        /// Opens the sentinel details and marks the companion preview active; the dice flag mirrors
        /// whether the dice preview input ended up enabled by that call.
        /// </summary>
        void InitializeSentinelPreview()
        {
            shopRewardCompanionPreviewJoystickInput.OnDetailButtonUp(companionPreviewZoomableInstance, switchBetweenDiceCompanionButton.ShowingCompanion, true);
            isCompanionPreviewActive = true;
            isDicePreviewActive = inputManager.GetDicePreviewJoystickInput().enabled;
        }

        /// <summary>
        /// Clears the selection first, then rebuilds the cache for the current tab; with index -1
        /// only the selection is cleared.
        /// </summary>
        void UpdateTab()
        {
            ChangeSelectedItem(null);
            if (currentActiveTabIndex == DICE_TAB)
            {
                UpdateDiceCanvasCache();
            }
            else if (currentActiveTabIndex == BLESSINGS_TAB)
            {
                UpdateBlessingsCanvasCache();
            }
            else if (currentActiveTabIndex == SENTINELS_TAB)
            {
                UpdateSentinelsCanvasCache();
            }
        }

        /// <summary>
        /// Refetches the dice scrollbar and items but keeps diceItemsIndex, so callers reset it to
        /// 0 when the list may have shrunk.
        /// </summary>
        void UpdateDiceCanvasCache()
        {
            activeScrollbar = CanvasDice.GetComponentInChildren<UnityEngine.UI.Scrollbar>();
            diceItems = CanvasDice.GetComponentsInChildren<DiceItem>();

            if (diceItems.Length != 0)
            {
                // The item's clicked state is cleared and its tooltip shown before selection.
                diceItems[diceItemsIndex].ResetClick();
                //for some reason DiceItem aren't resetting the clicked state, so we do it manually for the dice items
                diceItems[diceItemsIndex].gameObject.GetComponent<ZoomableInstance>().ShowTooltip();

                // Selection and click only happen while on the compendium, so the refresh in
                // RoutineInitialize does not grab focus while the menu is closed.
                if (isOnCompendium)
                {
                    ChangeSelectedItem(diceItems[diceItemsIndex].gameObject);
                    ClickItem(diceItems[diceItemsIndex].gameObject);
                }
            }
        }

        /// <summary>
        /// The first call captures the top and bottom blessings, scrolls to the top and selects
        /// [0][0] from the initial indices; later calls re-hover the blessing at the stored row and
        /// column.
        /// </summary>
        void UpdateBlessingsCanvasCache()
        {
            activeScrollbar = CanvasBlessings.GetComponentInChildren<UnityEngine.UI.Scrollbar>();
            //called for the first time
            if (selectedBlessing == null)
            {
                selectedBlessing = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
                topBlessing = blessingsCanvasState.ListAllBlessingsStateComponents[0][0].gameObject;
                int lastLineIndex = blessingsCanvasState.ListAllBlessingsStateComponents.Count - 1;
                int lastBlessingIndex = blessingsCanvasState.ListAllBlessingsStateComponents[lastLineIndex].Count - 1;
                bottomBlessing = blessingsCanvasState.ListAllBlessingsStateComponents[lastLineIndex][lastBlessingIndex].gameObject;

                activeScrollbar.value = 1;
                ChangeSelectedItem(selectedBlessing);
            }
            else
            {
                selectedBlessing = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
                selectedBlessing.GetComponent<ZoomableInstance>().OnMouseOver();
                // Assigned directly rather than through ChangeSelectedItem, so only the hover is
                // replayed.
                currentSelectedObject = selectedBlessing;
            }
        }

        /// <summary>
        /// Clearing diceItems makes IsDiceItemSelected false and stops Update's dice count check
        /// until the dice tab is cached again; sentinelItemsIndex is kept.
        /// </summary>
        void UpdateSentinelsCanvasCache()
        {
            diceItems = null;
            sentinelItems = CanvasSentinels.GetComponentsInChildren<SentinelItem>();
            activeScrollbar = CanvasSentinels.GetComponentInChildren<UnityEngine.UI.Scrollbar>();

            sentinelPreview = CanvasSentinels.GetComponentInChildren<CompendiumSentinelsPreviewCanvas>();

            if (sentinelItems.Length != 0)
            {
                sentinelItems[sentinelItemsIndex].ResetClick();
                ChangeSelectedItem(sentinelItems[sentinelItemsIndex].gameObject);
                ClickItem(sentinelItems[sentinelItemsIndex].gameObject);
            }

            RefreshSentinelPreview(dicePanelVisible: false);
        }

        private void RefreshSentinelPreview(bool dicePanelVisible)
        {
            var previewObjects = new List<GameObject>();

            foreach (var button in sentinelPreview.GetComponentsInChildren<Button>())
            {
                previewObjects.Add(button.gameObject);
            }

            foreach (var mouseOverButton in sentinelPreview.GetComponentsInChildren<MouseOverButtons>())
            {
                previewObjects.Add(mouseOverButton.gameObject);
            }
        }

        /// <summary>
        /// Only the item at the stored index counts, so focus on any other sentinel item returns
        /// false.
        /// </summary>
        private bool IsSentinelItemSelected()
        {
            if (sentinelItems != null && currentSelectedObject == sentinelItems[sentinelItemsIndex].gameObject)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule for dice: a null array or focus on any other object returns false.
        /// </summary>
        private bool IsDiceItemSelected()
        {
            if (diceItems != null && currentSelectedObject == diceItems[diceItemsIndex].gameObject)
            {
                return true;
            }
            return false;
        }

        bool AnyDropdownsExpanded() => characterFilterDropdown.IsExpanded || diceTypeFilterDropdown.IsExpanded;

        /// <summary>
        /// After the base click, on the sentinels tab, a click on a non-interactable button moves
        /// selection to sentinelPreviewObjects[1] when the current selection is a preview object
        /// whose button is missing or non-interactable.
        /// </summary>
        protected override bool ClickItem(GameObject obj, bool clickEvenIfInactive = false)
        {
            var itemClicked = base.ClickItem(obj, clickEvenIfInactive);

            if (currentActiveTabIndex == SENTINELS_TAB && sentinelPreview != null)
            {
                RefreshSentinelPreview(dicePanelVisible: false);

                var button = obj.GetComponent<Button>();
                if (button != null && !button.interactable && sentinelPreviewButtons != null)
                {
                    for (int i = 0; i < sentinelPreviewButtons.Length; i++)
                    {
                        if (currentSelectedObject == sentinelPreviewObjects[i])
                        {
                            if (sentinelPreviewButtons[i] == null || !sentinelPreviewButtons[i].interactable)
                            {
                                ChangeSelectedItem(sentinelPreviewObjects[1]);
                                break;
                            }
                        }
                    }
                }
            }

            return itemClicked;
        }


        /// <summary>
        /// Both tab hover helpers skip index -1, when the tab cursor is hidden.
        /// </summary>
        private void UnHoverCurrentTab()
        {
            if (currentActiveTabIndex != -1)
            {
                UnHoverItem(SettingsTabObjects[currentActiveTabIndex]);
            }
        }

        private void HoverCurrentTab()
        {
            if (currentActiveTabIndex != -1)
            {
                HoverItem(SettingsTabObjects[currentActiveTabIndex]);
            }
        }

        /// <summary>
        /// With a joystick, clears item hover, closes previews and un-hovers the tab;
        /// isOnCompendium is cleared one frame later.
        /// </summary>
        public void OnCompendiumBackButtonPressed()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseExitCurrentItem();
                UnHoverCurrentTab();
            }

            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnCompendium = false;
            });
        }

        /// <summary>
        /// Undoes hover for the active tab: un-hovers the selected dice or sentinel item, closes
        /// any open dice or companion preview, or un-hovers the blessing at the stored row and
        /// column.
        /// </summary>
        void MouseExitCurrentItem()
        {
            if (currentActiveTabIndex == DICE_TAB)
            {
                if (IsDiceItemSelected())
                {
                    //disable selected item at the time
                    if (diceItems != null && diceItems.Length != 0)
                    {
                        if (IsDiceItemSelected())
                        {
                            diceItems[diceItemsIndex].OnMouseExit();
                        }

                    }

                    if (isDicePreviewActive)
                    {
                        inputManager.DisableDicePreviewJoystickInput();
                        isDicePreviewActive = false;
                    }
                }
            }
            else if (currentActiveTabIndex == SENTINELS_TAB)
            {
                if (sentinelItems != null && sentinelItems.Length != 0)
                {
                    if (IsSentinelItemSelected())
                    {
                        sentinelItems[sentinelItemsIndex].OnMouseExit();
                    }
                }

                if (isCompanionPreviewActive)
                {
                    isCompanionPreviewActive = false;
                    CompanionRewardInstance companionRewardInstance = companionPreviewZoomableInstance.GetComponent<CompanionRewardInstance>();
                    var unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();
                    shopRewardCompanionPreviewJoystickInput.DisableInspect(switchBetweenDiceCompanionButton.ShowingCompanion, true, companionRewardInstance, unitEffectsJoystickInput);
                }
            }
            else if (currentActiveTabIndex == BLESSINGS_TAB)
            {
                //disable selected item at the time
                selectedBlessing = blessingsCanvasState.ListAllBlessingsStateComponents[lineBlessingIndex][blessingIndex].gameObject;
                selectedBlessing.GetComponent<ZoomableInstance>().OnMouseExit();
            }
        }

        /// <summary>
        /// A frame later marks the menu as open and, with a joystick, restores the tab and item
        /// hover.
        /// </summary>
        public void OnCompendiumButtonPressed()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnCompendium = true;
                if (inputManager.IsJoystickBeingUsed)
                {
                    HoverCurrentTab();
                    MouseOverCurrentItem();
                }
            });
        }

        /// <summary>
        /// Re-applies hover for the active tab; blessings go through the full cache refresh, while
        /// dice and sentinels replay reset and hover on the stored item.
        /// </summary>
        void MouseOverCurrentItem()
        {
            if (!isOnCompendium) return;
            if (currentActiveTabIndex == BLESSINGS_TAB)
            {
                UpdateBlessingsCanvasCache();
            }
            else if (currentActiveTabIndex == DICE_TAB)
            {
                if (diceItems != null && diceItems.Length != 0 && IsDiceItemSelected())
                {
                    diceItems[diceItemsIndex].ResetClick();
                    diceItems[diceItemsIndex].OnMouseOver();
                }
                else if (currentZoomableInstance)
                {
                    currentZoomableInstance.OnMouseExit();
                    currentZoomableInstance.OnMouseOver();
                }
            }
            else if (currentActiveTabIndex == SENTINELS_TAB)
            {
                if (sentinelItems != null && sentinelItems.Length != 0 && IsSentinelItemSelected())
                {
                    sentinelItems[sentinelItemsIndex].ResetClick();
                    sentinelItems[sentinelItemsIndex].OnMouseOver();
                }
                else if (currentZoomableInstance)
                {
                    currentZoomableInstance.OnMouseExit();
                    currentZoomableInstance.OnMouseOver();
                }
            }
        }

        /// <summary>
        /// True resets the label colours and the highlight, and on the compendium clears hover
        /// state; false re-caches the dice (from index 0) or sentinels tab and restores hover. In
        /// both cases, while on the compendium, the dropdowns are hidden and the dice/companion
        /// switch button is exited.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (value)
            {
                characterFilterLabel.color = defaultDropdownLabelColor;
                diceTypeFilterLabel.color = defaultDropdownLabelColor;
                ReferenceSingleton<InputManager>.Instance.FadeHighlight(null);
            }

            if (isOnCompendium)
            {
                for (int i = 0; i < dropdownObjects.Count; i++)
                {
                    dropdownObjects[i].Hide();
                }

                if (value)
                {
                    MouseExitCurrentItem();
                    UnHoverCurrentTab();
                    ReferenceSingleton<InputManager>.Instance.FadeHighlight(null);
                }
                else
                {
                    if (currentActiveTabIndex == DICE_TAB)
                    {
                        diceItemsIndex = 0;
                        UpdateDiceCanvasCache();
                    }
                    else if (currentActiveTabIndex == SENTINELS_TAB)
                    {
                        UpdateSentinelsCanvasCache();
                    }
                    MouseOverCurrentItem();
                    HoverCurrentTab();
                }

                switchBetweenDiceCompanionButtonZooomable.OnMouseExit();
            }
        }
    }
}
