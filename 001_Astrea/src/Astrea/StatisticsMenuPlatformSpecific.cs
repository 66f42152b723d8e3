/*
 * Drives gamepad navigation of the statistics panel, whose three tabs are global stats (0), run
 * stats (1) and achievements (2). Start collects the canvases, the tab items and the run-stats
 * dropdowns, sorts the last two left to right, and then caches the tab cursor. Update only runs
 * its logic while a joystick is in use, the menu is active and input has not been handed to the
 * run-stats panel. Each frame it follows tab changes, highlights the selected dropdown, switches
 * tabs with the shoulder buttons, runs the active tab's handler, then handles back and select.
 * Selection, hovering and clicking go through the base class's helpers. The open and close entry
 * points flip isStatsMenuActive only after a frame.
 */
using DG.Tweening;
using GalreNia;
using GalreNia.Events;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class StatisticsMenuPlatformSpecific : PlatformSpecificUtility
    {
        #region References
        [Header("References")]
        [SerializeField] private GameObject StatisticsPanel;
        [SerializeField] private GameObject BackButton;
        [SerializeField] private BoolEvent OnToggleRingOrbitMenuStatisticsGlyphs;
        #endregion

        #region Events
        [Header("Events")]
        [SerializeField] private VoidEvent RunStatsOnResetClick;
        [SerializeField] private VoidEvent RunStatsOnHideDicePreview;
        [SerializeField] private VoidEvent RunStatsOnHideCompanionPreview;
        #endregion

        private const float SCROLL_SPEED_DURATION = 0.25f;
        /// <summary>
        /// These indices must match the order the tab cursor reports, which is the left-to-right
        /// order SetupTabItems sorts SettingsTabObjects into.
        /// </summary>
        private readonly int RUN_STATS_TAB = 1;
        private readonly int ACHIEVEMENTS_TAB = 2;

        private GameObject CanvasStatistics = null;
        private GameObject CanvasRunStats = null;
        private GameObject CanvasAchievements = null;

        private CanvasStatistics statisticsCanvasState = null;
        private CanvasRunStats runStatsCanvasState = null;
        private CanvasAchievements achievementsCanvasState = null;

        private GameObject[] SettingsTabObjects;
        private SettingsTabCursor tabCursor;

        private int lastTabIndex = 0;
        private readonly int GLOBAL_STATS_TAB = 0;
        private Scrollbar activeScrollbar;
        private AchievementInstance[] achievements;

        private GameObject topAchievement;
        private GameObject bottomAchievement;

        private TMPro.TMP_Dropdown[] dropdownElements;
        private TMPro.TMP_Text[] dropdownLabelElements;
        private int[] lastDropdownValues;
        private Color defaultDropdownLabelColor;

        /// <summary>
        /// isStatsMenuActive is set by the menu open and close handlers. isOnRunStats is true while
        /// the InputManager owns run-stats input, and it makes Update return early.
        /// </summary>
        private bool isStatsMenuActive = false;
        private bool isOnRunStats = false;

        private InputManager inputManager { get { return ReferenceSingleton<InputManager>.Instance; } }

        /// <summary>
        /// Returns -1 while the tab cursor is inactive in the hierarchy, so every use as an index
        /// into SettingsTabObjects is guarded by a -1 check first.
        /// </summary>
        private int currentActiveTabIndex
        {
            get
            {
                if (!tabCursor.gameObject.activeInHierarchy)
                {
                    return -1;
                }

                return tabCursor.GetItemCursor();
            }
        }
        
        /// <summary>
        /// SetupComponents must run first, because SetupRunStats reads CanvasRunStats; Initialize
        /// comes last because it needs the panel in place to find the tab cursor.
        /// </summary>
        private void Start()
        {
            SetupComponents();

            SetupTabItems();

            SetupRunStats();

            Initialize();
        }

        private void Initialize()
        {
            // Initialize calls UpdateTab while isStatsMenuActive is still false, so only the
            // selection is reset and no tab cache is built.
            OnToggleRingOrbitMenuStatisticsGlyphs.Raise(true);

            tabCursor = StatisticsPanel.GetComponentInChildren<SettingsTabCursor>(true);
            lastTabIndex = currentActiveTabIndex;

            UpdateTab();
        }

        private void SetupRunStats()
        {
            dropdownElements = CanvasRunStats.GetComponentsInChildren<TMPro.TMP_Dropdown>(true);

            // Sorting by world x makes index order match screen order, which is what the ±1 step
            // in ChangeRunStatsDropdownSelection relies on.
            dropdownElements = dropdownElements.OrderBy(c => c.gameObject.transform.position.x).ToArray();

            dropdownLabelElements = new TMPro.TMP_Text[dropdownElements.Length];
            lastDropdownValues = new int[dropdownElements.Length];

            for (int i = 0; i < dropdownElements.Length; i++)
            {
                dropdownLabelElements[i] = dropdownElements[i].GetComponentInChildren<TMPro.TMP_Text>(true);
                lastDropdownValues[i] = dropdownElements[i].value;
            }

            // The first dropdown's label color becomes the un-highlighted color for all of them,
            // so at least one dropdown must exist.
            defaultDropdownLabelColor = dropdownLabelElements[0].color;
        }

        private void SetupTabItems()
        {
            SettingsTabItem[] settingsTabObjects = StatisticsPanel.GetComponentsInChildren<SettingsTabItem>();

            SettingsTabObjects = new GameObject[settingsTabObjects.Length];

            for (int i = 0; i < settingsTabObjects.Length; i++)
            {
                SettingsTabObjects[i] = settingsTabObjects[i].gameObject;
            }

            SettingsTabObjects = SettingsTabObjects.OrderBy(c => c.transform.position.x).ToArray();
        }

        private void SetupComponents()
        {
            statisticsCanvasState = StatisticsPanel.GetComponentInChildren<CanvasStatistics>(true);
            runStatsCanvasState = StatisticsPanel.GetComponentInChildren<CanvasRunStats>(true);
            achievementsCanvasState = StatisticsPanel.GetComponentInChildren<CanvasAchievements>(true);

            CanvasStatistics = statisticsCanvasState.gameObject;
            CanvasRunStats = runStatsCanvasState.gameObject;
            CanvasAchievements = achievementsCanvasState.gameObject;
        }

        /// <summary>
        /// The three early returns mean mouse users, the run-stats panel's own input handling and a
        /// closed menu never reach the navigation below.
        /// </summary>
        private void Update()
        {
            if (!inputManager.IsJoystickBeingUsed) { return; }
            if (isOnRunStats) { return; }
            if (!isStatsMenuActive) { return; }

            // lastTabIndex is brought up to date before HandleTabNavigation runs, so that method
            // only sees a difference when a shoulder button changed the index this frame.
            if (currentActiveTabIndex != lastTabIndex)
            {
                UpdateTab();
            }
            lastTabIndex = currentActiveTabIndex;

            bool dropdownsExpanded = false;
            for (int i = 0; i < dropdownElements.Length; i++)
            {
                lastDropdownValues[i] = dropdownElements[i].value;

                // Only the dropdown holding the current selection gets a white label; the rest are
                // reset to the color recorded at setup.
                dropdownLabelElements[i].color = currentSelectedObject == dropdownElements[i].gameObject ? Color.white : defaultDropdownLabelColor;
            }

            dropdownsExpanded = AnyDropdownsExpanded();
            bool axisUp = inputManager.GetVerticalAxisUp();
            bool axisDown = inputManager.GetVerticalAxisDown();
            bool axisLeft = inputManager.GetHorizontalAxisLeft();
            bool axisRight = inputManager.GetHorizontalAxisRight();
            bool select = inputManager.GetSelectButtonUp();

            HandleTabNavigation(dropdownsExpanded);

            HandleCurrentActiveTab(axisUp, axisDown, dropdownsExpanded, axisLeft, axisRight);

            HandleItemSelection(dropdownsExpanded, select);
        }

        private bool AnyDropdownsExpanded()
        {
            for (int i = 0; i < dropdownElements.Length; i++)
            {
                if (dropdownElements[i].IsExpanded)
                {
                    return true;
                }
            }
            return false;
        }

        private void HandleItemSelection(bool dropdownsExpanded, bool select)
        {
            // Cancel or Start presses the back button one frame later, but not while a dropdown is
            // expanded, so closing an open dropdown does not also leave the menu.
            if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp())
            {
                if (!dropdownsExpanded)
                {
                    InvokeAlternatives.InvokeAfterFrame(this, () =>
                    {
                        BackButton.GetComponent<Button>().onClick.Invoke();
                    });
                }
            }

            // Select clicks whatever the base class currently holds as selected, whichever tab is
            // showing.
            if (select)
            {
                ClickItem(currentSelectedObject);
            }
        }

        private void HandleCurrentActiveTab(bool axisUp, bool axisDown, bool dropdownsExpanded, bool axisLeft, bool axisRight)
        {
            if (currentActiveTabIndex == GLOBAL_STATS_TAB)
            {
                HandleGlobalStats(axisUp, axisDown);
            }
            else if (currentActiveTabIndex == RUN_STATS_TAB)
            {
                // Axis input is ignored on the run-stats tab while a dropdown is open, so moving
                // within the open list does not also change which dropdown is selected.
                if (!dropdownsExpanded)
                {
                    HandleRunstats(axisLeft, axisRight, axisDown);
                }
            }
            else if (currentActiveTabIndex == ACHIEVEMENTS_TAB)
            {
                HandleAchievements(axisUp, axisDown, axisLeft, axisRight);
            }
        }

        /// <summary>
        /// Picks the nearest achievement that lies in the pressed direction, then scrolls so the
        /// new selection's place between the top and bottom achievements becomes the scrollbar
        /// value.
        /// </summary>
        private void HandleAchievements(bool axisUp, bool axisDown, bool axisLeft, bool axisRight)
        {
            float distance = float.MaxValue;

            GameObject closestAchievementObject = null;

            if (axisUp || axisRight || axisDown || axisLeft)
            {
                foreach (var achievement in achievements)
                {
                    if (achievement.gameObject == currentSelectedObject)
                    {
                        continue;
                    }

                    float localDistance = Vector3.Distance(currentSelectedObject.transform.position, achievement.gameObject.transform.position);

                    bool positionConditions = false;
                    
                    // Only one direction counts per frame, with up checked first, then down, right
                    // and left. With up pressed from (0,0), candidates at (0,2), (3,1) and (0,-1)
                    // give (0,2): the last lies below, and 2 is less than about 3.16.
                    if(axisUp)
                    {
                        positionConditions = achievement.gameObject.transform.position.y > currentSelectedObject.transform.position.y;
                    }
                    else if(axisDown)
                    {
                        positionConditions = achievement.gameObject.transform.position.y < currentSelectedObject.transform.position.y;
                    }
                    else if(axisRight)
                    {
                        positionConditions = achievement.gameObject.transform.position.x > currentSelectedObject.transform.position.x;
                    }
                    else if(axisLeft)
                    {
                        positionConditions = achievement.gameObject.transform.position.x < currentSelectedObject.transform.position.x;
                    }

                    // With only one achievement, the selected one is skipped and nothing is
                    // chosen, so neither the selection nor the scroll changes.
                    if (positionConditions && localDistance < distance)
                    {                      
                        distance = localDistance;
                        closestAchievementObject = achievement.gameObject;
                    }
                }
            }

            if (closestAchievementObject != null)
            {
                ChangeSelectedItem(closestAchievementObject);

                // Positions are read live from topAchievement and bottomAchievement. With the top
                // at y 10, the bottom at y 0 and the selection at y 4, the ratio is 0.6 and the
                // scroll target is 0.4.
                float achievementHeight = topAchievement.transform.position.y - bottomAchievement.transform.position.y;
                float achievementRacio = (topAchievement.transform.position.y - currentSelectedObject.transform.position.y) / achievementHeight;
                float scrollValue = 1 - achievementRacio;

                ChangeActiveScrollBarValue(scrollValue);
            }
        }

        private void HandleRunstats(bool axisLeft, bool axisRight, bool axisDown)
        {
            if (axisLeft || axisRight)
            {
                ChangeRunStatsDropdownSelection(axisLeft);
            }
            else if (axisDown)
            {
                // Labels go back to the default color before input is handed to the run-stats
                // panel, because Update returns early while isOnRunStats is set.
                SetRunStatsDropdownsToDefaultColor();
                GoToRunPanel();
            }
        }

        private void ChangeRunStatsDropdownSelection(bool axisLeft)
        {
            for (int i = 0; i < dropdownElements.Length; i++)
            {
                if (currentSelectedObject == dropdownElements[i].gameObject)
                {
                    // The clamp keeps the selection at the ends. With three dropdowns and the last
                    // one selected, pressing right gives Clamp(3, 0, 2) = 2, so the same dropdown
                    // stays selected.
                    int newItemIndex = Mathf.Clamp(i + (axisLeft ? -1 : 1), 0, dropdownElements.Length - 1);

                    // An inactive neighbour stops the move, leaving the selection where it was.
                    if (!dropdownElements[newItemIndex].gameObject.activeInHierarchy)
                    {
                        break;
                    }

                    ChangeSelectedItem(dropdownElements[newItemIndex].gameObject);

                    break;
                }
            }
        }

        private void GoToRunPanel()
        {
            OnToggleRingOrbitMenuStatisticsGlyphs.Raise(false);

            isOnRunStats = true;

            // The callback passed to InputManager clears isOnRunStats so Update resumes, moves to
            // the current zoomable instance and shows the glyphs again.
            ReferenceSingleton<InputManager>.Instance.InitializeRunstatsJoystickInput(CanvasRunStats.GetComponent<CanvasRunStats>(), () =>
            {
                isOnRunStats = false;

                inputManager.MoveToNextZoomableInstance(currentZoomableInstance);

                OnToggleRingOrbitMenuStatisticsGlyphs.Raise(true);
            });
        }

        private void SetRunStatsDropdownsToDefaultColor()
        {
            for (int i = 0; i < dropdownElements.Length; i++)
            {
                lastDropdownValues[i] = dropdownElements[i].value;
                dropdownLabelElements[i].color = defaultDropdownLabelColor;
            }
        }

        private void HandleGlobalStats(bool axisUp, bool axisDown)
        {
            if (axisUp)
            {
                // Each step moves the scrollbar by 0.05 within 0 to 1; for example 0.98 steps up
                // to 1, not 1.03.
                float newValue = Mathf.Clamp(activeScrollbar.value + 0.05f, 0f, 1f);

                ChangeActiveScrollBarValue(newValue);
            }
            else if (axisDown)
            {
                float newValue = Mathf.Clamp(activeScrollbar.value - 0.05f, 0f, 1f);

                ChangeActiveScrollBarValue(newValue);
            }
        }

        private void HandleTabNavigation(bool dropdownsExpanded)
        {
            // From index -1 (cursor hidden), left does nothing and right gives 0, since -1 is less
            // than Length - 1.
            int index = currentActiveTabIndex;

            if (inputManager.GetLeftShoulderButtonUp() && index > 0)
            {
                index--;
            }
            else if (inputManager.GetRightShoulderButtonUp() && index < SettingsTabObjects.Length - 1)
            {
                index++;
            }

            // The change is applied in this order: any expanded dropdown is closed, the old tab is
            // unhovered, then the new tab is hovered and clicked, and the caches are rebuilt.
            if (lastTabIndex != index)
            {
                if(dropdownsExpanded)
                {
                    inputManager.DropdownJoystickInput.HideAndDisableInputDropdown();
                }

                // lastTabIndex is -1 when the cursor was hidden, and there is no tab object at
                // that index to unhover.
                if (lastTabIndex != -1)
                {
                    UnHoverItem(SettingsTabObjects[lastTabIndex]);
                }

                GameObject NewTabObject = SettingsTabObjects[index];

                HoverItem(NewTabObject);

                ClickItem(NewTabObject);

                UpdateTab();
            }
        }

        private void UpdateTab()
        {
            // The selection is reset before the active check, so it is cleared even when the menu
            // is closed.
            ChangeSelectedItem(null);

            if (!isStatsMenuActive)
            {
                return;
            }

            if (currentActiveTabIndex == GLOBAL_STATS_TAB)
            {
                UpdateGlobalStatsCanvasCache();
            }
            else if (currentActiveTabIndex == RUN_STATS_TAB)
            {
                UpdateRunStatsCanvasCache();
            }
            else if (currentActiveTabIndex == ACHIEVEMENTS_TAB)
            {
                UpdateAchievementsCanvasCache();
            }
        }

        private void UpdateGlobalStatsCanvasCache()
        {
            activeScrollbar = CanvasStatistics.GetComponentInChildren<Scrollbar>();
            achievements = null;
        }

        private void UpdateRunStatsCanvasCache()
        {
            // The run-stats tab has no scrollbar or achievements; the selection starts on the
            // leftmost dropdown.
            activeScrollbar = null;
            achievements = null;

            ChangeSelectedItem(dropdownElements[0].gameObject);
        }

        private void UpdateAchievementsCanvasCache()
        {
            achievements = CanvasAchievements.GetComponentsInChildren<AchievementInstance>();
            activeScrollbar = CanvasAchievements.GetComponentInChildren<Scrollbar>();

            // The achievement closest to this far upper-left point is treated as the top one, and
            // the one with the lowest y as the bottom one; these two bound the scroll ratio in
            // HandleAchievements.
            Vector3 targetPosition = new Vector3(-10000, 10000, 0);
            float distance = float.MaxValue;
            float lowestAchievementPositionY = float.MaxValue;

            GameObject closestAchievement = null;

            foreach (AchievementInstance achievementInstance in achievements)
            {
                GameObject achievementObject = achievementInstance.gameObject;

                float localDistance = Vector3.Distance(achievementObject.transform.position, targetPosition);

                if (localDistance < distance)
                {
                    closestAchievement = achievementObject;
                    distance = localDistance;
                }

                if (achievementObject.transform.position.y < lowestAchievementPositionY)
                {
                    lowestAchievementPositionY = achievementObject.transform.position.y;
                    bottomAchievement = achievementObject;
                }
            }

            // With no achievements, the selection stays cleared and topAchievement keeps its
            // previous object.
            if (closestAchievement != null)
            {
                // The scrollbar is set straight to 1 before the top achievement is selected, so
                // the list starts at that end.
                if (activeScrollbar != null) { activeScrollbar.value = 1; }

                ChangeSelectedItem(closestAchievement.gameObject);

                topAchievement = closestAchievement.gameObject;
            }
        }

        private void ChangeActiveScrollBarValue(float newScrollValue)
        {
            // Tweens the scrollbar over 0.25 seconds with DOTween, then writes the exact target
            // value when the tween finishes.
            DOTween
                .To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue, SCROLL_SPEED_DURATION)
                .OnComplete(() => activeScrollbar.value = newScrollValue);
        }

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
        /// When value is true, the dropdown labels are reset and the highlight is faded out. When
        /// false and the menu is active, the current zoomable instance gets an exit followed by an
        /// over call.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (value)
            {
                for (int i = 0; i < dropdownElements.Length; i++)
                {
                    lastDropdownValues[i] = dropdownElements[i].value;
                    dropdownLabelElements[i].color = defaultDropdownLabelColor;
                }

                ReferenceSingleton<InputManager>.Instance.FadeHighlight(null);
            }
            else
            {                
                if (isStatsMenuActive)
                {
                    if (currentZoomableInstance != null)
                    {
                        currentZoomableInstance.OnMouseExit();
                        currentZoomableInstance.OnMouseOver();
                    }
                }
            }

            // While the menu is open, every dropdown is closed on any input switch. On the
            // run-stats tab, the run panel's joystick input is disabled if it is active; otherwise
            // the reset and hide-preview events are raised.
            if (isStatsMenuActive)
            {
                for (int i = 0; i < dropdownElements.Length; i++)
                {
                    dropdownElements[i].Hide();
                }

                if (currentActiveTabIndex == RUN_STATS_TAB)
                {
                    if (isOnRunStats)
                    {
                        inputManager.DisableRunstatsJoystickInput();
                    }
                    else
                    {
                        RunStatsOnResetClick.Raise();
                        RunStatsOnHideDicePreview.Raise();
                        RunStatsOnHideCompanionPreview.Raise();
                    }
                }

                // value true removes the hover from the tab and, on the achievements tab, from the
                // selected achievement; value false puts both back.
                if (value)
                {
                    if (currentActiveTabIndex == ACHIEVEMENTS_TAB)
                    {
                        UnHoverItem(currentSelectedObject);
                    }

                    UnHoverCurrentTab();
                    ReferenceSingleton<InputManager>.Instance.FadeHighlight(null);
                }
                else
                {
                    if (currentActiveTabIndex == ACHIEVEMENTS_TAB)
                    {
                        HoverItem(currentSelectedObject);
                    }

                    HoverCurrentTab();
                }
            }
        }

        public void OnCloseGameStats()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                UnHoverCurrentTab();
            }

            // The flag is cleared through InvokeAfterFrame, so Update keeps treating the menu as
            // active until that callback runs.
            InvokeAlternatives.InvokeAfterFrame(this, () => 
            {
                isStatsMenuActive = false;
            });            
        }

        public void OnGameStatsButtonPressed()
        {
            // Opening also waits on InvokeAfterFrame; the tab hover and the zoomable
            // exit-then-over refresh happen only if a joystick is in use by then.
            InvokeAlternatives.InvokeAfterFrame(this, () => 
            {
                isStatsMenuActive = true;

                if (inputManager.IsJoystickBeingUsed)
                {
                    HoverCurrentTab();

                    if (currentZoomableInstance)
                    {
                        currentZoomableInstance.OnMouseExit();
                        currentZoomableInstance.OnMouseOver();
                    }
                }
            });
        }
    }
}
