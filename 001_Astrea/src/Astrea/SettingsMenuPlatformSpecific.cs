/*
 * Drives gamepad and default-key navigation of a tabbed settings panel. Start gathers every option
 * row from the layout containers once, and each tab change rebuilds the rows active in the
 * hierarchy, sorted top to bottom by world y. Update only runs while a joystick is in use, the
 * menu is flagged active and no credits, erase or control-mapper panel is open. It reads
 * edge-triggered inputs and routes them to item movement, slider stepping, shoulder-button tab
 * switching and select/cancel, in that order. Public handlers raised by UI events set the flags
 * that suspend or resume that loop, often one frame later or after a short realtime delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalreNia;
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class SettingsMenuPlatformSpecific : PlatformSpecificUtilityWithDefaultKeysUpdate
    {
        [Header("Canvas")]
        [SerializeField]
        private CanvasControls canvasControls;

        [Header("Settings Tab")]
        [SerializeField]
        private SettingsTabItem audioSettingsTab;
        [SerializeField]
        private SettingsTabItem graphicsSettingsTab;
        [SerializeField]
        private SettingsTabItem gameplaySettingsTab;
        [SerializeField]
        private SettingsTabItem controlsSettingsTab;
        [SerializeField]
        private SettingsTabItem miscellaneousTab;

        [Header("Events")]
        [SerializeField]
        private VoidEvent OnErasePanelExitEvent;

        [Header("References")]
        [SerializeField]
        private GameObject SettingsPanel;
        [SerializeField]
        private GameObject CanvasAudio;
        [SerializeField]
        private GameObject HeaderLine;
        [SerializeField]
        private GameObject TextAudio;
        [SerializeField]
        private GameObject ApplyButton;
        [SerializeField]
        private GameObject RevertButton;
        [SerializeField]
        private GameObject BackButton;
        [SerializeField]
        private GameObject CreditsButton;
        [SerializeField]
        private GameObject EraseButton;

        [SerializeField]
        private GameObject IntroductionCutsceneButton;

        [Header("Layouts")]
        [SerializeField]
        private GameObject VLayoutSoundButtons;
        [SerializeField]
        private GameObject VLayoutGraphicsDropdowns;
        [SerializeField]
        private GameObject VLayoutGameplay;
        [SerializeField]
        private GameObject VLayoutAccessibility;
        [SerializeField]
        private GameObject HLayoutAccessibility;
        [SerializeField]
        private GameObject VLayoutControls;
        [SerializeField]
        private RectTransform[] tempPositions;

        [Header("Controls")]
        [SerializeField]
        private GameObject HLayoutDropdownControls;
        [SerializeField]
        private GameObject restoreDefaultsButton;

        [Header("Toggles")]
        [SerializeField]
        private GameObject screenShakeToggleContent;
        [SerializeField]
        private GameObject VSyncToggleContent;
        [SerializeField]
        private GameObject runTimerSettingToggleContent;
        [SerializeField]
        private GameObject DisableVFXToggleContent;
        [SerializeField]
        private GameObject DataCollectionToogleContent;

        /// <summary>
        /// Every option row, gathered once in Start in container order: sound, graphics, gameplay,
        /// controls, then accessibility.
        /// </summary>
        private GameObject[] AllOptionsObjects;
        /// <summary>
        /// Rows of AllOptionsObjects that are active in the hierarchy for the current tab, sorted
        /// from highest to lowest world y. Index 0 is the top row, and vertical movement walks this
        /// array by index.
        /// </summary>
        private GameObject[] OptionsInTab;
        /// <summary>
        /// Texts recoloured by UpdateActiveTextDisplay: those under OptionsInTab plus the Apply,
        /// Revert and restore-defaults labels, with nulls removed.
        /// </summary>
        private TMP_Text[] TextElementsInTab;
        /// <summary>
        /// Tab objects sorted left to right by world x, so the tab cursor index and the
        /// shoulder-button steps address them directly.
        /// </summary>
        private GameObject[] SettingsTabObjects;
        /// <summary>
        /// Sound rows; HandleSliders only steps a slider when the selection is one of these.
        /// </summary>
        private GameObject[] SoundVolumeOptions;
        private MouseOverButtons[] mouseOverButtons;
        private List<TMP_Dropdown> dropdownObjects;
        private SettingsTabCursor tabCursor;

        /// <summary>
        /// True in joystick mode, where texts that are not under the selection take
        /// inactiveTextColor.
        /// </summary>
        private bool inactiveTextMode;
        /// <summary>
        /// Tab index seen on the previous frame; Update compares it with the cursor to notice a tab
        /// change and rebuild OptionsInTab.
        /// </summary>
        private int lastTabIndex;
        /// <summary>
        /// Tooltip opened for the highlighted text; it is closed before any new highlight, tab
        /// change or back action.
        /// </summary>
        private TextTooltipComponent currentTextTooltipComponent;

        /// <summary>
        /// Cleared for 0.2 s of realtime after each shoulder-button tab switch; cancel or start
        /// only leaves the menu while it is true.
        /// </summary>
        private bool canExit;
        /// <summary>
        /// Handles are kept so that starting a timer again stops the pending one first.
        /// </summary>
        private Coroutine coroutineChangedTab;
        private Coroutine coroutineCloseWindow;

        public Color inactiveTextColor = new Color(0.69803923f, 0.6f, 0.4117647f);
        private bool isOnErasePanel;
        private bool isOnCredits;
        private bool isOnWindowControlMapperManager;
        /// <summary>
        /// Set one frame after entering the menu and cleared on exit or GoBack; UpdateTab,
        /// UpdateActiveTextDisplay and ResetAllOptionForMouse do nothing while it is false.
        /// </summary>
        private bool isSettingsMenuActive;
        private InputManager inputManager
        {
            get
            {
                return ReferenceSingleton<InputManager>.Instance;
            }
        }

        /// <summary>
        /// Read from the SettingsTabCursor found in Start; -1 is treated as no tab selected.
        /// </summary>
        private int currentActiveTabIndex
        {
            get
            {
                return tabCursor.GetItemCursor();
            }
        }

        /// <summary>
        /// Tabs and options must be collected before anything indexes them. UpdateTab here returns
        /// at once because isSettingsMenuActive is still false, so OptionsInTab is first built when
        /// the menu is entered.
        /// </summary>
        private void Start()
        {
            // The true argument includes inactive children, so the cursor is found even while the
            // panel is hidden.
            tabCursor = SettingsPanel.GetComponentInChildren<SettingsTabCursor>(true);

            lastTabIndex = 0;
            SetupTabs();
            List<GameObject> allOptions = SetupAllOptions();
            SetupDropdowns(allOptions);

            inactiveTextMode = inputManager.IsJoystickBeingUsed;

            UpdateTab();
        }

        private List<GameObject> SetupAllOptions()
        {
            List<GameObject> allOptions = new List<GameObject>();

            // Sound rows are copied into both lists so that slider handling can tell them apart
            // from other rows.
            var soundChildren = VLayoutSoundButtons.transform.GetChildren();
            SoundVolumeOptions = new GameObject[soundChildren.Count];
            for (int i = 0; i < soundChildren.Count; i++)
            {
                allOptions.Add(soundChildren[i].gameObject);
                SoundVolumeOptions[i] = soundChildren[i].gameObject;
            }
            foreach (var item in VLayoutGraphicsDropdowns.transform.GetChildren())
            {
                allOptions.Add(item.gameObject);
            }
            foreach (var item in VLayoutGameplay.transform.GetChildren())
            {
                allOptions.Add(item.gameObject);
            }
            foreach (var item in VLayoutControls.transform.GetChildren())
            {
                allOptions.Add(item.gameObject);
            }
            foreach (var item in VLayoutAccessibility.transform.GetChildren())
            {
                allOptions.Add(item.gameObject);
            }

            AllOptionsObjects = allOptions.ToArray();

            return allOptions;
        }

        /// <summary>
        /// Without the includeInactive argument, GetComponentInChildren only finds dropdowns on
        /// objects active when Start runs.
        /// </summary>
        private void SetupDropdowns(List<GameObject> allOptions)
        {
            dropdownObjects = new List<TMP_Dropdown>();

            foreach (GameObject option in allOptions)
            {
                TMP_Dropdown comp = option.GetComponentInChildren<TMP_Dropdown>();
                if (comp != null)
                {
                    dropdownObjects.Add(comp);
                }
            }
        }

        /// <summary>
        /// GetComponentsInChildren without the includeInactive argument only returns tab items that
        /// are active at this moment.
        /// </summary>
        private void SetupTabs()
        {
            SettingsTabItem[] settingsTabItems = SettingsPanel.GetComponentsInChildren<SettingsTabItem>();

            SettingsTabObjects = new GameObject[settingsTabItems.Length];

            for (int i = 0; i < settingsTabItems.Length; i++)
            {
                Debug.Log("[ASTREA] SetupTabs: " + settingsTabItems[i].gameObject.name);
                SettingsTabObjects[i] = settingsTabItems[i].gameObject;
            }

            Debug.Log("[ASTREA] settingsTabItems: " + settingsTabItems.Length);

            // For example, tabs at x 100, 300 and 200 end up in the order 100, 200, 300, so index
            // 0 is the leftmost tab.
            SettingsTabObjects = SettingsTabObjects.OrderBy((c) => c.transform.position.x).ToArray();
        }

        /// <summary>
        /// The three early returns hand control to mouse input and to any open sub-panel.
        /// </summary>
        private void Update()
        {
            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            if (IsAnyPanelActive())
            {
                return;
            }

            if (!isSettingsMenuActive)
            {
                return;
            }

            // Check if input mode has changed -> update active text mode if it was
            bool newMode = inputManager.IsJoystickBeingUsed;
            if (inactiveTextMode != newMode)
            {
                inactiveTextMode = newMode;
                UpdateActiveTextDisplay();
            }

            // The cursor can change outside HandleTabNavigation; when it does, the row list is
            // rebuilt for the new tab.
            if (currentActiveTabIndex != lastTabIndex)
            {
                UpdateTab();
            }

            lastTabIndex = currentActiveTabIndex;

            // Update inputs
            bool axisUp = inputManager.GetVerticalAxisUp() | HasDefaultKeyboardUp();
            // The non-short-circuit | evaluates both the joystick edge and the default-key check
            // on every frame.
            bool axisDown = inputManager.GetVerticalAxisDown() | HasDefaultKeyboardDown();
            bool axisLeft = inputManager.GetHorizontalAxisLeft() | HasDefaultKeyboardLeft();
            bool axisRight = inputManager.GetHorizontalAxisRight() | HasDefaultKeyboardRight();
            bool select = inputManager.GetSelectButtonUp() | HasDefaultKeyboardSelect();

            // Runs after the five flags above are read.
            UpdateDefaultKeysInput();

            // While the control mapper takes joystick input, only shoulder-button tab switching
            // runs here; movement, sliders and select are skipped.
            if (inputManager.IsEnabledControlMapperManagerJoystickInput())
            {
                HandleTabNavigation();
            }
            else
            {
                // Both handlers see the same axis flags. On a sound row, left or right matches
                // none of the movement rules, so it only steps that row's slider.
                HandleItemsSelection(axisLeft, axisRight, axisUp, axisDown);
                HandleSliders(axisLeft, axisRight);
                HandleTabNavigation();
                HandleItemSelection(select);
            }
        }

        /// <summary>
        /// Any of these sub-panels suspends the menu's own input handling in Update.
        /// </summary>
        private bool IsAnyPanelActive()
        {
            if (isOnCredits)
            {
                return true;
            }

            if (isOnErasePanel)
            {
                return true;
            }

            if (isOnWindowControlMapperManager)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fixed links between buttons come first: a row of Erase, Credits and Introduction (left
        /// to right), and below it Revert, Apply and restore defaults. After them comes a generic
        /// up/down walk of OptionsInTab. Each matching rule returns, so at most one move happens
        /// per call, and nothing moves while a dropdown is open.
        /// </summary>
        private void HandleItemsSelection(bool axisLeft, bool axisRight, bool axisUp, bool axisDown)
        {
            if (AnyDropdownsExpanded())
            {
                return;
            }

            // Down from the controls dropdown row hands focus to the control mapper instead of the
            // next row.
            if (axisDown && currentSelectedObject == HLayoutDropdownControls)
            {
                ChangeToControlsMapperManager();
                return;
            }

            if (axisLeft && currentSelectedObject == IntroductionCutsceneButton)
            {
                ChangeSelectedItem(CreditsButton);
                return;
            }

            // In a battle scene the Introduction button cannot be reached by moving right from
            // Credits.
            if (axisRight && currentSelectedObject == CreditsButton)
            {
                if (GameScenesUtils.IsBattleScene())
                {
                    return;
                }
                ChangeSelectedItem(IntroductionCutsceneButton);
                return;
            }

            if (axisLeft && currentSelectedObject == CreditsButton)
            {
                ChangeSelectedItem(EraseButton);
                return;
            }

            if (axisRight && currentSelectedObject == EraseButton)
            {
                ChangeSelectedItem(CreditsButton);
                return;
            }

            // Up from the Erase/Credits/Introduction row goes to the second-to-last row, skipping
            // the last one; this needs at least two rows in the tab.
            if (axisUp && (currentSelectedObject == CreditsButton || currentSelectedObject == EraseButton || currentSelectedObject == IntroductionCutsceneButton))
            {
                ChangeSelectedItem(OptionsInTab[OptionsInTab.Length - 2]);
                return;
            }

            if (axisDown && currentSelectedObject == EraseButton)
            {
                ChangeSelectedItem(RevertButton);
                return;
            }

            if (axisDown && currentSelectedObject == CreditsButton)
            {
                ChangeSelectedItem(ApplyButton);
                return;
            }

            if (axisDown && currentSelectedObject == IntroductionCutsceneButton)
            {
                ChangeSelectedItem(ApplyButton);
                return;
            }
            // NOTE: From here depends from tab

            if (axisLeft && currentSelectedObject == ApplyButton)
            {
                ChangeSelectedItem(RevertButton);
                return;
            }

            // Moving right from Apply only reaches restore defaults while that button is active.
            if (axisRight && currentSelectedObject == ApplyButton && restoreDefaultsButton.activeSelf)
            {
                ChangeSelectedItem(restoreDefaultsButton);
                return;
            }

            if (axisRight && currentSelectedObject == RevertButton)
            {
                ChangeSelectedItem(ApplyButton);
                return;
            }

            if (axisLeft && currentSelectedObject == restoreDefaultsButton)
            {
                ChangeSelectedItem(ApplyButton);
                return;
            }

            // Up from the bottom buttons depends on the tab's last row. If it is
            // HLayoutAccessibility, Revert goes to Erase and the others go to Credits. If it is
            // the controls dropdown row, focus enters the control mapper. Otherwise the last row
            // itself is selected.
            if (axisUp && (currentSelectedObject == RevertButton || currentSelectedObject == ApplyButton || currentSelectedObject == restoreDefaultsButton))
            {
                if (OptionsInTab[OptionsInTab.Length - 1] == HLayoutAccessibility)
                {
                    if (currentSelectedObject == RevertButton)
                    {
                        ChangeSelectedItem(EraseButton);
                    }
                    else
                    {
                        ChangeSelectedItem(CreditsButton);
                    }
                }
                else if (OptionsInTab[OptionsInTab.Length - 1] == HLayoutDropdownControls)
                {
                    ChangeToControlsMapperManager();
                }
                else
                {
                    ChangeSelectedItem(OptionsInTab[OptionsInTab.Length - 1]);
                }
                return;
            }

            // Down from the bottom row of the tab goes to Apply.
            if (axisDown && currentSelectedObject == OptionsInTab[OptionsInTab.Length - 1])
            {
                ChangeSelectedItem(ApplyButton);
                return;
            }

            if (axisUp && (currentSelectedObject == CreditsButton || currentSelectedObject == EraseButton))
            {
                ChangeSelectedItem(EraseButton);
            }
            else if (axisDown && (currentSelectedObject == CreditsButton || currentSelectedObject == EraseButton))
            {
                ChangeSelectedItem(CreditsButton);
            }

            // Generic walk: for example, with rows [A, B, C] and B selected, up selects A and down
            // selects C. Up on index 0 and down on the last index leave the selection unchanged
            // but still return.
            for (int i = 0; i < OptionsInTab.Length; i++)
            {
                if (currentSelectedObject == OptionsInTab[i])
                {
                    if (i != 0 && axisUp)
                    {
                        ChangeSelectedItem(OptionsInTab[i - 1]);
                    }
                    else if (i != OptionsInTab.Length - 1 && axisDown)
                    {
                        // Moving down onto HLayoutAccessibility selects the Erase button instead
                        // of the row itself.
                        if (OptionsInTab[i + 1] == HLayoutAccessibility)
                        {
                            ChangeSelectedItem(EraseButton);
                        }
                        else
                        {
                            ChangeSelectedItem(OptionsInTab[i + 1]);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// The selection is cleared before the mapper takes over. The two callbacks reselect either
        /// the controls dropdown row or Apply; InitializeJoystick decides which one runs.
        /// </summary>
        private void ChangeToControlsMapperManager()
        {
            ChangeSelectedItem(null);

            controlMapperManager.InitializeJoystick(this, () =>
            {
                ChangeSelectedItem(HLayoutDropdownControls);
            }, () =>
            {
                ChangeSelectedItem(ApplyButton);
            });
        }

        /// <summary>
        /// Each left or right edge moves the slider by 0.01 and clamps it to the slider's range.
        /// For example, with min 0 and max 1, 0.995 plus 0.01 gives 1.005, which clamps to 1.
        /// Setting Slider.value raises its onValueChanged event.
        /// </summary>
        private void HandleSliders(bool axisLeft, bool axisRight)
        {
            for (int i = 0; i < SoundVolumeOptions.Length; i++)
            {
                if (currentSelectedObject == SoundVolumeOptions[i])
                {
                    if (axisLeft || axisRight)
                    {
                        Slider slider = SoundVolumeOptions[i].GetComponentInChildren<Slider>();

                        float value = 0.01f; // NOTE: So far uses the same value for all the settings it needs to change

                        slider.value = Mathf.Clamp(slider.value + (value * (axisLeft ? -1 : 1)), slider.minValue, slider.maxValue);
                    }
                }
            }
        }

        /// <summary>
        /// The left shoulder is checked first, so pressing both shoulders steps left. Steps stop at
        /// index 0 and at the last tab, and every accepted step restarts the canExit timer.
        /// </summary>
        private void HandleTabNavigation()
        {
            if (currentActiveTabIndex < 0)
            {
                return;
            }

            int newTab = currentActiveTabIndex;
            if ((inputManager.GetLeftShoulderButtonUp()) && newTab > 0)
            {
                InitStartChangedTab();
                newTab--;
            }
            else
            if ((inputManager.GetRightShoulderButtonUp()) && newTab < SettingsTabObjects.Length - 1)
            {
                InitStartChangedTab();
                newTab++;
            }

            // Update has already set lastTabIndex to the cursor this frame, so a difference here
            // means a shoulder press changed newTab.
            if (lastTabIndex != newTab)
            {
                // Unhover current selected object
                if (currentSelectedObject)
                {
                    UnHoverItem(currentSelectedObject);
                }

                // Hide tooltip if needed
                if (currentTextTooltipComponent)
                {
                    currentTextTooltipComponent.Tooltip.OnMouseExit();
                    currentTextTooltipComponent = null;
                }

                // Unhover last tab
                if (lastTabIndex != -1)
                {
                    UnHoverItem(SettingsTabObjects[lastTabIndex]);
                }

                // The new tab is hovered and clicked through the same base helpers used for items,
                // then its rows are rebuilt and the top row is selected.
                GameObject go = SettingsTabObjects[newTab];

                // Hover new selected tab
                HoverItem(go);

                // Click on the selected tab
                ClickItem(go);

                UpdateTab();
            }
        }

        private void InitStartChangedTab()
        {
            if (coroutineChangedTab != null)
            {
                StopCoroutine(coroutineChangedTab);
                coroutineChangedTab = null;
            }
            coroutineChangedTab = StartCoroutine(ChangedTabRoutine());
        }

        /// <summary>
        /// WaitForSecondsRealtime ignores Time.timeScale, so the 0.2 s delay also elapses while the
        /// game is paused.
        /// </summary>
        private IEnumerator ChangedTabRoutine()
        {
            canExit = false;
            yield return new WaitForSecondsRealtime(0.2f);
            canExit = true;
        }

        /// <summary>
        /// Select clicks the highlighted object. Cancel or start goes back only when no dropdown is
        /// expanded, the post-switch delay has passed and the erase panel is closed.
        /// </summary>
        private void HandleItemSelection(bool select)
        {
            if (select)
            {
                ClickItem(currentSelectedObject);
            }

            if ((inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp()))
            {
                if (!AnyDropdownsExpanded())
                {
                    if (canExit && !isOnErasePanel)
                    {
                        BackSetting();
                    }
                }
            }
        }

        /// <summary>
        /// Deferred by one frame. The back action runs by invoking the Back button's onClick
        /// listeners, so it follows the same path as a pointer click on that button.
        /// </summary>
        private void BackSetting()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                // Hide tooltip if needed
                if (currentTextTooltipComponent)
                {
                    currentTextTooltipComponent.Tooltip.OnMouseExit();
                    currentTextTooltipComponent = null;
                }
                BackButton.GetComponent<Button>().onClick.Invoke();
            });
        }

        /// <summary>
        /// The flag is cleared first, so UpdateTab and the text-colour updates do nothing while the
        /// menu closes.
        /// </summary>
        public void GoBack()
        {
            isSettingsMenuActive = false;
            BackSetting();
        }

        /// <summary>
        /// Used to keep navigation and cancel away from an open dropdown list.
        /// </summary>
        private bool AnyDropdownsExpanded()
        {
            foreach (TMP_Dropdown dropdown in dropdownObjects)
            {
                if (dropdown.IsExpanded)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The base implementation gets the first try; only if it returns false does the toggle
        /// fallback run.
        /// </summary>
        protected override bool ClickItem(GameObject obj, bool clickEvenIfInactive = false)
        {
            // Default
            if (base.ClickItem(obj, clickEvenIfInactive))
            {
                return true;
            }

            // Handle nulls and deactivated
            if (obj == null || (!obj.activeInHierarchy && !clickEvenIfInactive))
            {
                // Null objects, and inactive objects unless clickEvenIfInactive is set, are not
                // clicked.
                return false;
            }

            // Handle toggles
            Toggle toggle = obj.GetComponentInChildren<Toggle>();
            // The toggle must also carry an EventTrigger. Its pointer-click callbacks get null
            // event data, then isOn is flipped, which raises the toggle's onValueChanged.
            if(toggle != null)
            {
                toggle.GetComponent<EventTrigger>().OnPointerClick(null);
                toggle.isOn = !toggle.isOn;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every selection change also recolours texts and moves the tooltip.
        /// </summary>
        protected override void ChangeSelectedItem(GameObject obj)
        {
            base.ChangeSelectedItem(obj);
            UpdateActiveTextDisplay();
        }

        /// <summary>
        /// In joystick mode, a text turns white when its parent or grandparent is the selected
        /// object, and every other text takes inactiveTextColor. In mouse mode every text is white.
        /// </summary>
        private void UpdateActiveTextDisplay()
        {
            if (!isSettingsMenuActive)
            {
                return;
            }
            
            if (currentTextTooltipComponent != null)
            {
                currentTextTooltipComponent.Tooltip.OnMouseExit();
                currentTextTooltipComponent = null;
            }
            foreach (TMP_Text text in TextElementsInTab)
            {
                if (inactiveTextMode)
                {
                    // For example, with row R selected, a label whose parent is R, or a label
                    // inside a child of R, turns white.
                    if (text && (currentSelectedObject == text.transform.parent.gameObject || currentSelectedObject == text.transform.parent.parent.gameObject))
                    {
                        text.color = Color.white;

                        // A matching text with a TextTooltipComponent whose tooltip object is
                        // active opens that tooltip and becomes the tracked one.
                        if (!text.TryGetComponent(out TextTooltipComponent textTooltipComponent))
                            continue;

                        if (!textTooltipComponent.Tooltip.gameObject.activeSelf)
                            continue;

                        currentTextTooltipComponent = textTooltipComponent;
                        currentTextTooltipComponent.Tooltip.OnMouseOver();
                    }
                    else
                    {
                        text.color = inactiveTextColor;
                    }
                }
                else
                {
                    text.color = Color.white;
                }
            }
        }

        /// <summary>
        /// Rebuilds the current tab's rows from whatever is active in the hierarchy, so the tab's
        /// own activation must already have taken effect.
        /// </summary>
        private void UpdateTab()
        {
            if (!isSettingsMenuActive)
            {
                return;
            }

            List<GameObject> objectInTab = new List<GameObject>();
            // Collect the options that are currently active
            foreach (GameObject option in AllOptionsObjects)
            {
                // Switching tabs is expected to deactivate other tabs' rows; only active rows
                // enter OptionsInTab.
                if (option.activeInHierarchy)
                {
                    objectInTab.Add(option);
                }
            }

            OptionsInTab = objectInTab.ToArray();
            // Order by position
            OptionsInTab = OptionsInTab.OrderBy((c) => -c.transform.position.y).ToArray();

            // Get text items from everything
            List<TMP_Text> textElementsInTab = new List<TMP_Text>();
            // Rows are sorted by negated y, so rows at y 400, 200 and 300 become 400, 300, 200
            // (top first).
            foreach (GameObject option in OptionsInTab)
            {
                TMP_Text[] textElements = option.GetComponentsInChildren<TMP_Text>();

                textElementsInTab.AddRange(textElements);
            }

            // The bottom buttons' labels are added so that they are recoloured with the rows.
            textElementsInTab.Add(ApplyButton.GetComponentInChildren<TMP_Text>());
            textElementsInTab.Add(RevertButton.GetComponentInChildren<TMP_Text>());
            textElementsInTab.Add(restoreDefaultsButton.GetComponentInChildren<TMP_Text>());
            // A button without a TMP_Text adds null here; those entries are removed before the
            // array is stored.
            textElementsInTab.RemoveAll((t) => t == null);

            TextElementsInTab = textElementsInTab.ToArray();

            if (isSettingsMenuActive)
            {
                // Selects the top row, which requires at least one active row in the tab.
                ChangeSelectedItem(OptionsInTab[0]);
                UpdateActiveTextDisplay();
            }
        }

        /// <summary>
        /// Clears the selection, whitens option texts across every tab and the three buttons, and
        /// gives dropdown captions inactiveTextColor.
        /// </summary>
        private void ResetAllOptionForMouse()
        {
            if (!isSettingsMenuActive)
            {
                return;
            }

            ChangeSelectedItem(null);

            for (int i = 0; i < AllOptionsObjects.Length; i++)
            {
                TMP_Text[] textElements = AllOptionsObjects[i].GetComponentsInChildren<TMP_Text>();

                foreach (TMP_Text text in textElements)
                {
                    text.color = Color.white;
                }
            }

            for (int i = 0; i < dropdownObjects.Count; i++)
            {
                dropdownObjects[i].captionText.color = inactiveTextColor;
            }

            ApplyButton.GetComponentInChildren<TMP_Text>().color = Color.white;
            RevertButton.GetComponentInChildren<TMP_Text>().color = Color.white;
            restoreDefaultsButton.GetComponentInChildren<TMP_Text>().color = Color.white;
        }

        /// <summary>
        /// Both helpers skip the -1 "no tab" index before indexing SettingsTabObjects.
        /// </summary>
        private void HoverCurrentTab()
        {
            if (currentActiveTabIndex != -1)
            {
                HoverItem(SettingsTabObjects[currentActiveTabIndex]);
            }
        }

        private void UnHoverCurrentTab()
        {
            if (currentActiveTabIndex != -1)
            {
                UnHoverItem(SettingsTabObjects[currentActiveTabIndex]);
            }
        }

        /// <summary>
        /// Deferred one frame: canExit and the active flag are set first, and in joystick mode the
        /// tab rows are then built and the current tab is hovered.
        /// </summary>
        public void OnEnterSettingsButtonPressed()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                canExit = true;
                isSettingsMenuActive = true;
                if (inputManager.IsJoystickBeingUsed)
                {
                    UpdateTab();
                    HoverCurrentTab();
                }
            });
        }

        /// <summary>
        /// Clearing the flag first makes later UpdateTab calls return early.
        /// </summary>
        public void OnExitSettingsButtonPressed()
        {
            isSettingsMenuActive = false;

            if (inputManager.IsJoystickBeingUsed)
            {
                ChangeSelectedItem(null);
                UnHoverCurrentTab();
            }
        }

        /// <summary>
        /// When value is true, UpdateTab selects the top row before ResetAllOptionForMouse clears
        /// the selection, so that order leaves nothing selected. When value is false, open
        /// dropdowns are hidden before the rebuild.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (value)
            {
                UpdateTab();
                ResetAllOptionForMouse();
                inputManager.FadeHighlight();
            }
            else
            {
                for (int i = 0; i < dropdownObjects.Count; i++)
                {
                    dropdownObjects[i].Hide();
                }

                UpdateTab();
            }

            if (isSettingsMenuActive)
            {
                if (value)
                {
                    UnHoverCurrentTab();
                }
                else
                {
                    HoverCurrentTab();
                }
            }

            // An open erase panel is closed by raising its exit event on either input change.
            if (isOnErasePanel)
            {
                OnErasePanelExitEvent.Raise();
                isOnErasePanel = false;
            }

            // Control-mapper joystick input is switched off on both branches.
            inputManager.DisableControlMapperManagerJoystickInput();

            // One frame later, either the highlight is faded while the mapper window is open, or
            // the dropdowns are reloaded.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                if (isOnWindowControlMapperManager)
                {
                    inputManager.FadeHighlight();
                }
                else
                {
                    canvasControls.LoadDropdown(true);

                    if (isOnCredits)
                    {
                        inputManager.FadeHighlight();
                    }
                }
            });
        }

        /// <summary>
        /// Only tracked in joystick mode, so mouse use never sets the flag that blocks Update.
        /// </summary>
        public void OnErasePanelEnter()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            isOnErasePanel = true;
        }

        public void OnErasePanelExit()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            // Clearing the flag one frame later keeps Update from acting on the same frame that
            // closed the panel.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnErasePanel = false;
                inputManager.MoveToNextZoomableInstance(currentZoomableInstance);
            });
        }

        /// <summary>
        /// Update stays suspended until OnCreditsBackButtonPressed clears the flag one frame later.
        /// </summary>
        public void OnInitializeCredits()
        {
            isOnCredits = true;
            inputManager.FadeHighlight();
        }

        public void OnCreditsBackButtonPressed()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnCredits = false;
                inputManager.MoveToNextZoomableInstance(currentZoomableInstance);
            });
        }

        /// <summary>
        /// Opening the window cancels any pending close, so a quick close-then-open keeps the flag
        /// set.
        /// </summary>
        public void OnOpenWindowControlMapperManager()
        {
            isOnWindowControlMapperManager = true;

            if (coroutineCloseWindow != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(coroutineCloseWindow);
                coroutineCloseWindow = null;
            }
        }

        public void OnCloseWindowControlMapperManager()
        {
            if (coroutineCloseWindow != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(coroutineCloseWindow);
                coroutineCloseWindow = null;
            }

            // The 0.25 s realtime delay runs on the CoroutineHandler singleton rather than on this
            // component. Only after it does Update resume and move to the next zoomable instance.
            coroutineCloseWindow = InvokeAlternatives.InvokeRealtime(ReferenceSingleton<CoroutineHandler>.Instance, 0.25f, () =>
            {
                isOnWindowControlMapperManager =  false;
                inputManager.MoveToNextZoomableInstance(currentZoomableInstance);
            });
        }
    }
}
