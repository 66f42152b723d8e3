/*
 * Drives the mod management screen. It builds a list of mod rows (the loader row, local mod
 * projects and installed published mods) through a workshop object, and keeps the warning texts
 * and per-row options in step with whether the loader is installed and enabled. It also forwards
 * row actions such as publish, update, open folder and enable/disable to the workshop or the
 * loader. Populate is the central rebuild: it takes rows from a pool, fills dictModContent and
 * listModContentZoomableInstance, then reorders the hierarchy and resets highlighting and scroll.
 * Update adds joystick navigation over fixed buttons and a two-level walk through rows and the
 * options inside a row, tracked by currentListModIndex, currentModOptionsIndex and isOnModContent,
 * while panel flags set by event handlers pause it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class ModCanvas : PlatformSpecificUtility
    {
        /// <summary>
        /// The integer values 0, 1 and 2 are compared directly with dropdownFilter.value, so they
        /// must match the order of the dropdown's options.
        /// </summary>
        private enum FilterInfo
        {
            All,
            ModsInstalled,
            ModProjects,
        }

        [Header("Configs")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        /// <summary>
        /// Active only between OnEnterModCanvas and OnExitModCanvas.
        /// </summary>
        [SerializeField] private GameObject listeners;
        [SerializeField] private GameObject modContentPrefab;
        [SerializeField] private Transform transformModsContent;
        [SerializeField] private Transform transformModLoaderContent;
        [SerializeField] private Scrollbar activeScrollbar;
        [SerializeField] private GameObject installModLoaderPanelGameObject;
        [SerializeField] private TMP_Dropdown dropdownFilter;
        [SerializeField] private ZoomableInstance dropdownFilterZoomableInstance;

        [Header("Game Object for Text Components")]
        [SerializeField] private Transform[] transformsForTextComponents;
        [SerializeField] private Color inactiveTextColor = new(178f / 255f, 153f / 255f, 105f / 255f); // B29969
        /// <summary>
        /// GetAllTextComponents removes this text from textElementsInTab, so joystick highlighting
        /// never recolors it.
        /// </summary>
        [SerializeField] private TMP_Text tmpModLoaderWarning;
        [SerializeField] private TMP_Text tmpAchievementWarning;
        [SerializeField] private TMP_Text tmpModsWarning;

        [Header("Buttons")]
        [SerializeField] private ZoomableInstance installModLoaderZoomableInstance;
        [SerializeField] private ZoomableInstance browserModsZoomableInstance;
        [SerializeField] private ZoomableInstance howToModZoomableInstance;
        [SerializeField] private ZoomableInstance createNewModZoomableInstance;
        [SerializeField] private ZoomableInstance refreshModsZoomableInstance;
        [SerializeField] private ZoomableInstance applyChangesZoomableInstance;
        [SerializeField] private Button backButton;

        [Header("Mod Assets")]
        [SerializeField] private ModBase[] modsBases;
        [SerializeField] private ModLoaderMod modLoader;
        /// <summary>
        /// Static, so it outlives this component. Only the first instance runs InitializeAwake on
        /// the mod bases and ModHelper.Initialize, and passes true to the Initialize calls. Start
        /// sets it to false.
        /// </summary>
        public static bool isFirstTime = true;

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnEnterApplyChangesPanelEvent;
        [SerializeField] private GalreNia.Events.VoidEvent OnEnterCompleteModInstallationPanelEvent;
        [SerializeField] private GalreNia.Events.VoidEvent OnEnterWarningPanelManifestEvent;
        [SerializeField] private GalreNia.Events.VoidEvent OnEnterWarningPanelModFoldersEvent;

        [Header("Game Controller")]
        [SerializeField] private GameController gameController;



        /// <summary>
        /// Seconds taken by the scrollbar tween in ChangeActiveScrollBarValue.
        /// </summary>
        private const float SCROLL_SPEED_DURATION = 0.1f;

        private WorkshopBase currentWorkshop;
        private List<ModBase> modsList;
        /// <summary>
        /// Keyed by each row's Id, except the loader row, which PopulateModLoader stores under
        /// "3170194409". VerifyModOnOff looks up disabled ids here. It is cleared at the start of
        /// every PopulateAllMods.
        /// </summary>
        private Dictionary<string, ModContent> dictModContent;
        /// <summary>
        /// Rows in navigation order: the loader row first when it was found, then mod projects,
        /// then installed published mods. currentListModIndex and every scroll value are computed
        /// against this list.
        /// </summary>
        private List<ZoomableInstance> listModContentZoomableInstance;
        /// <summary>
        /// Row index into listModContentZoomableInstance for joystick navigation; 0 is the top row.
        /// </summary>
        private int currentListModIndex;
        /// <summary>
        /// Option controls of the focused row, reloaded whenever the focused row changes;
        /// currentModOptionsIndex points into it.
        /// </summary>
        private List<ZoomableInstance> listModOptionsZoomableInstance;
        private int currentModOptionsIndex;
        private List<TMP_Text> textElementsInTab;
        private bool isOnModCanvas;
        /// <summary>
        /// True while the joystick moves between the options inside one row instead of between rows
        /// and fixed buttons.
        /// </summary>
        private bool isOnModContent;
        /// <summary>
        /// These panel flags are set by the enter handlers below; while any of them is true, Update
        /// ignores joystick input.
        /// </summary>
        private bool isOnApplyChangesPanel;
        private bool isOnCompleteModInstallationPanel;
        /// <summary>
        /// Read from the workshop in Start and set to false by PopulateAllMods when the loader's
        /// folder info can't be read. It gates refresh, create and the initialization of other
        /// mods.
        /// </summary>
        private bool isModLoaderInstalled = false;
        private bool isOnWarningPanel;
        public ModLoaderMod ModLoader => modLoader;
        public WorkshopBase CurrentWorkshop => currentWorkshop;
        public List<ModBase> ModsList => modsList;
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        /// <summary>
        /// Builds modsList from the serialized bases and creates the empty collections that the
        /// first Populate in Start fills. Mod bases get InitializeAwake only on the first instance.
        /// </summary>
        private void Awake()
        {
            modsList = new List<ModBase>();
            modsList.AddRange(modsBases);
            if (isFirstTime)
            {
                for (int i = 0; i < modsList.Count; i++)
                {
                    modsList[i].InitializeAwake();
                }
            }
            dictModContent = new Dictionary<string, ModContent>();

            this.listModContentZoomableInstance = new List<ZoomableInstance>();
            this.listModOptionsZoomableInstance = new List<ZoomableInstance>();
        }
        /// <summary>
        /// Order matters here. The loader and workshop are initialized before isModLoaderInstalled
        /// is read, and Populate needs that flag. LoadOtherMods runs after Populate, so its warning
        /// settings override those set by VerifyModContents. The loader joins modsList only after
        /// LoadOtherMods, so the Initialize loop there does not initialize it a second time.
        /// </summary>
        private void Start()
        {
            dropdownFilter.GetComponent<DropdownLocalizer>().Initialize();
            dropdownFilter.onValueChanged.AddListener(OnDropdownOnValueChanged);
            modLoader.Initialize(this, isFirstTime);
            InitializeWorkshop();
            isModLoaderInstalled = currentWorkshop.IsModLoaderInstalled();
            // false skips returning rows to the pool, since this instance has not built any yet.
            Populate(false);
            if (isFirstTime)
            {
                ReferenceSingleton<ModHelper>.Instance.Initialize();
            }
            LoadOtherMods();
            modsList.Add(modLoader);
            isFirstTime = false;
        }
        private void InitializeWorkshop()
        {
            // The workshop is always a SteamWorkshop, which receives the event that opens the
            // installation-complete panel.
            currentWorkshop = new SteamWorkshop(OnEnterCompleteModInstallationPanelEvent);
            currentWorkshop.Initialize(this, modLoader);
        }
        /// <summary>
        /// Tells the game controller whether mods are active. Mods are off when the loader isn't
        /// installed (this also shows the mods warning) or when id "3170194409" is disabled.
        /// Otherwise mods are on, and every base in modsList is initialized.
        /// </summary>
        private void LoadOtherMods()
        {
            if (!isModLoaderInstalled)
            {
                gameController.SetModEnabled(false);
                tmpAchievementWarning.enabled = false;
                tmpModsWarning.enabled = true;
                return;
            }
            if (modLoader.IsDisabledMod("3170194409", false))
            {
                gameController.SetModEnabled(false);
                return;
            }

            gameController.SetModEnabled(true);
            for (int i = 0; i < modsList.Count; i++)
            {
                modsList[i].Initialize(this, isFirstTime);
            }

        }
        /// <summary>
        /// Any filter change rebuilds the rows from scratch using the new filter value.
        /// </summary>
        private void OnDropdownOnValueChanged(int value)
        {
            Populate(true);
        }

        /// <summary>
        /// Tweens the scrollbar over SCROLL_SPEED_DURATION, and OnComplete snaps it to the exact
        /// target. Callers pass 1 - index / (rowCount - 1): with 5 rows, index 0 gives 1, index 2
        /// gives 0.5 and index 4 gives 0.
        /// </summary>
        private void ChangeActiveScrollBarValue(float newScrollValue)
        {
            DOTween.To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue, SCROLL_SPEED_DURATION)
            .OnComplete(() => activeScrollbar.value = newScrollValue);
        }

        /// <summary>
        /// Handles only joystick input, and none while an overlay panel is open.
        /// </summary>
        private void Update()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }
            if (isOnApplyChangesPanel)
            {
                return;
            }
            if (isOnCompleteModInstallationPanel)
            {
                return;
            }
            if (isOnWarningPanel)
            {
                return;
            }

            if (isOnModCanvas)
            {
                // While the filter dropdown is expanded, its own list handles input.
                if (dropdownFilter.IsExpanded)
                {
                    return;
                }
                // At top level, select either clicks a fixed button or, on a row, drops into that
                // row's options starting with the first one.
                if (!isOnModContent)
                {
                    if (inputManager.GetSelectButtonUp())
                    {
                        // IsOnContentMods is also true when nothing is selected; in that case
                        // select enters the row at currentListModIndex.
                        if (!IsOnContentMods())
                        {
                            ClickItem(currentSelectedObject, false);
                        }
                        else
                        {
                            isOnModContent = true;
                            // The option list is fetched from the row's ModContent each time a row
                            // is entered.
                            listModOptionsZoomableInstance = listModContentZoomableInstance[currentListModIndex].GetComponent<ModContent>().GetListZoomableInstances();
                            currentModOptionsIndex = 0;
                            GoToZoomable(listModOptionsZoomableInstance[currentModOptionsIndex]);
                        }
                    }
                    else if (inputManager.GetStartButtonUp() || inputManager.GetCancelButtonUp())
                    {
                        // Back or cancel returns to the filter dropdown from the install button or
                        // from a row; rows also reset their indexes. From any other button it
                        // clears the selection and presses the back button.
                        if (currentZoomableInstance == installModLoaderZoomableInstance)
                        {
                            GoToZoomable(dropdownFilterZoomableInstance);
                        }
                        else if (IsOnContentMods())
                        {
                            currentListModIndex = 0;
                            currentModOptionsIndex = 0;
                            isOnModContent = false;
                            GoToZoomable(dropdownFilterZoomableInstance);
                        }
                        else
                        {
                            GoToZoomable(null);
                            backButton.onClick?.Invoke();
                        }
                    }

                    // Runs in the same frame as the select and cancel handling above, using
                    // whatever is selected after it.
                    UpdateNavigationModCanvasOptionsInput();
                }
                else
                {
                    UpdateModContentOptionsInput();
                }
            }
        }

        /// <summary>
        /// Lets other components leave the canvas the same way the cancel input does.
        /// </summary>
        public void GoBack()
        {
            backButton.onClick?.Invoke();
        }

        /// <summary>
        /// True when the selection is none of the seven fixed controls, which means a mod row or no
        /// selection at all.
        /// </summary>
        private bool IsOnContentMods()
        {
            return currentZoomableInstance != browserModsZoomableInstance &&
            currentZoomableInstance != createNewModZoomableInstance &&
            currentZoomableInstance != refreshModsZoomableInstance &&
            currentZoomableInstance != applyChangesZoomableInstance &&
            currentZoomableInstance != dropdownFilterZoomableInstance &&
            currentZoomableInstance != installModLoaderZoomableInstance &&
            currentZoomableInstance != howToModZoomableInstance;
        }

        /// <summary>
        /// Every selection change goes through here so that text highlighting is refreshed with it;
        /// null clears the selection.
        /// </summary>
        public void GoToZoomable(ZoomableInstance newZoomable)
        {
            if (newZoomable != null)
            {
                ChangeSelectedItem(newZoomable.gameObject);
            }
            else
            {
                ChangeSelectedItem(null);
            }
            UpdateActiveTextDisplay();
        }

        /// <summary>
        /// With a joystick, every tab text is dimmed to inactiveTextColor and only the texts under
        /// the current selection are white. With a mouse, all tab texts are white.
        /// </summary>
        private void UpdateActiveTextDisplay()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                foreach (var item in textElementsInTab)
                {
                    item.color = inactiveTextColor;
                }
                if (currentZoomableInstance != null)
                {
                    foreach (var item in currentZoomableInstance.GetComponentsInChildren<TMP_Text>())
                    {
                        item.color = Color.white;
                    }
                }

            }
            else
            {
                foreach (var item in textElementsInTab)
                {
                    item.color = Color.white;
                }
            }
        }

        /// <summary>
        /// Inside a row, left and right walk its options and stop at the ends, found by comparing
        /// with the first and last entries. Up and down move to the neighboring row while keeping
        /// the option column. Select presses a button or flips a toggle, and cancel returns focus
        /// to the row itself.
        /// </summary>
        private void UpdateModContentOptionsInput()
        {
            if (inputManager.GetHorizontalAxisRight())
            {
                if (currentZoomableInstance != listModOptionsZoomableInstance[^1])
                {
                    currentModOptionsIndex++;
                    GoToZoomable(listModOptionsZoomableInstance[currentModOptionsIndex]);
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (currentZoomableInstance != listModOptionsZoomableInstance[0])
                {
                    currentModOptionsIndex--;
                    GoToZoomable(listModOptionsZoomableInstance[currentModOptionsIndex]);
                }
            }
            else if (inputManager.GetVerticalAxisUp())
            {
                // Going above the first row leaves option mode for the install button if its panel
                // is shown, else for the filter dropdown.
                currentListModIndex--;
                if (currentListModIndex < 0)
                {
                    currentListModIndex = 0;
                    currentModOptionsIndex = 0;
                    isOnModContent = false;
                    TryToGoInstallModLoader(dropdownFilterZoomableInstance);
                    return;
                }
                listModOptionsZoomableInstance = listModContentZoomableInstance[currentListModIndex].GetComponent<ModContent>().GetListZoomableInstances();
                // The column is kept where possible: on option index 2, moving to a row with 2
                // options clamps the index to 1.
                if (currentModOptionsIndex >= listModOptionsZoomableInstance.Count)
                {
                    currentModOptionsIndex = listModOptionsZoomableInstance.Count - 1;
                }
                GoToZoomable(listModOptionsZoomableInstance[currentModOptionsIndex]);
                var val = 1 - (float)currentListModIndex / (listModContentZoomableInstance.Count - 1);
                ChangeActiveScrollBarValue(val);
                UpdateActiveTextDisplay();
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                currentListModIndex++;
                // Going below the last row leaves option mode for the apply changes button, with
                // the row index kept on the last row.
                if (currentListModIndex >= listModContentZoomableInstance.Count)
                {
                    currentListModIndex = listModContentZoomableInstance.Count - 1;
                    GoToZoomable(applyChangesZoomableInstance);
                    isOnModContent = false;
                    return;
                }
                listModOptionsZoomableInstance = listModContentZoomableInstance[currentListModIndex].GetComponent<ModContent>().GetListZoomableInstances();
                if (currentModOptionsIndex >= listModOptionsZoomableInstance.Count)
                {
                    currentModOptionsIndex = listModOptionsZoomableInstance.Count - 1;
                }
                GoToZoomable(listModOptionsZoomableInstance[currentModOptionsIndex]);
                var val = 1 - (float)currentListModIndex / (listModContentZoomableInstance.Count - 1);
                ChangeActiveScrollBarValue(val);
                UpdateActiveTextDisplay();
            }
            else if (inputManager.GetSelectButtonUp())
            {
                // A control with a Button is clicked; otherwise a Toggle is flipped, and setting
                // isOn fires its onValueChanged when the value changes.
                if (listModOptionsZoomableInstance[currentModOptionsIndex].TryGetComponent<Button>(out var button))
                {
                    button.onClick?.Invoke();
                }
                else if (listModOptionsZoomableInstance[currentModOptionsIndex].TryGetComponent<Toggle>(out var toggle))
                {
                    toggle.isOn = !toggle.isOn;
                }
            }
            else if (inputManager.GetCancelButtonUp())
            {
                // The option index is kept, so a later select on this row starts from the option
                // last used.
                isOnModContent = false;
                GoToZoomable(listModContentZoomableInstance[currentListModIndex]);
            }
        }
        /// <summary>
        /// A fixed navigation graph links the top buttons (browser, how-to), the filter dropdown,
        /// the install button and the bottom bar (create, refresh, apply). Any other selection is a
        /// row and is handled by UpdateModContentInputs.
        /// </summary>
        private void UpdateNavigationModCanvasOptionsInput()
        {
            if (currentZoomableInstance == browserModsZoomableInstance)
            {
                if (inputManager.GetVerticalAxisDown())
                {
                    GoToZoomable(dropdownFilterZoomableInstance);
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    GoToZoomable(howToModZoomableInstance);
                }
            }
            else if (currentZoomableInstance == howToModZoomableInstance)
            {
                if (inputManager.GetVerticalAxisDown())
                {
                    GoToZoomable(dropdownFilterZoomableInstance);
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    GoToZoomable(browserModsZoomableInstance);
                }
            }
            else if (currentZoomableInstance == installModLoaderZoomableInstance)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    GoToZoomable(dropdownFilterZoomableInstance);
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    GoToZoomable(applyChangesZoomableInstance);
                }
            }
            else if (currentZoomableInstance == dropdownFilterZoomableInstance)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    GoToZoomable(browserModsZoomableInstance);
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    // Down from the dropdown goes to the install button when its panel is visible.
                    // Otherwise it goes to the first row scrolled to the top, or to apply changes
                    // when there are no rows.
                    if (installModLoaderPanelGameObject.activeSelf)
                    {
                        GoToZoomable(installModLoaderZoomableInstance);
                    }
                    else if (listModContentZoomableInstance.Count > 0)
                    {
                        GoToZoomable(listModContentZoomableInstance[0]);
                        ChangeActiveScrollBarValue(1);
                    }
                    else
                    {
                        GoToZoomable(applyChangesZoomableInstance);
                    }

                }
            }
            else if (currentZoomableInstance == createNewModZoomableInstance)
            {
                if (inputManager.GetHorizontalAxisRight())
                {
                    GoToZoomable(refreshModsZoomableInstance);
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    // Up from the bottom bar lands on the last row scrolled to the bottom. With no
                    // rows, it lands on the install button or the browser button.
                    if (listModContentZoomableInstance.Count > 0)
                    {
                        GoToZoomable(listModContentZoomableInstance[^1]);
                        ChangeActiveScrollBarValue(0);
                    }
                    else
                    {
                        TryToGoInstallModLoader(browserModsZoomableInstance);
                    }
                }
            }
            else if (currentZoomableInstance == refreshModsZoomableInstance)
            {
                if (inputManager.GetHorizontalAxisLeft())
                {
                    GoToZoomable(createNewModZoomableInstance);
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    GoToZoomable(applyChangesZoomableInstance);
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    if (listModContentZoomableInstance.Count > 0)
                    {
                        GoToZoomable(listModContentZoomableInstance[^1]);
                        ChangeActiveScrollBarValue(0);
                    }
                    else
                    {
                        TryToGoInstallModLoader(browserModsZoomableInstance);
                    }
                }
            }
            else if (currentZoomableInstance == applyChangesZoomableInstance)
            {
                if (inputManager.GetHorizontalAxisLeft())
                {
                    GoToZoomable(refreshModsZoomableInstance);
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    if (listModContentZoomableInstance.Count > 0)
                    {
                        GoToZoomable(listModContentZoomableInstance[^1]);
                        ChangeActiveScrollBarValue(0);
                    }
                    else
                    {
                        TryToGoInstallModLoader(browserModsZoomableInstance);
                    }
                }
            }
            else
            {
                UpdateModContentInputs();
            }
        }

        /// <summary>
        /// Moves between rows at top level. Up from the first row leaves for the install button or
        /// the dropdown, and down from the last row goes to create new mod. Otherwise the index
        /// moves by one, is clamped into range, and the scrollbar follows.
        /// </summary>
        private void UpdateModContentInputs()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (currentZoomableInstance == listModContentZoomableInstance[0])
                {
                    TryToGoInstallModLoader(dropdownFilterZoomableInstance);
                    return;
                }
                currentListModIndex--;
                if (currentListModIndex < 0)
                {
                    currentListModIndex = 0;
                }
                GoToZoomable(listModContentZoomableInstance[currentListModIndex]);
                var val = 1 - (float)currentListModIndex / (listModContentZoomableInstance.Count - 1);
                ChangeActiveScrollBarValue(val);
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (currentZoomableInstance == listModContentZoomableInstance[^1])
                {
                    GoToZoomable(createNewModZoomableInstance);
                    return;
                }
                currentListModIndex++;
                if (currentListModIndex >= listModContentZoomableInstance.Count)
                {
                    currentListModIndex = listModContentZoomableInstance.Count - 1;
                }
                GoToZoomable(listModContentZoomableInstance[currentListModIndex]);
                var val = 1 - (float)currentListModIndex / (listModContentZoomableInstance.Count - 1);
                ChangeActiveScrollBarValue(val);
            }
        }

        /// <summary>
        /// Picks the install button whenever its panel is active, otherwise the given fallback.
        /// </summary>
        private void TryToGoInstallModLoader(ZoomableInstance zoomableInstanceIfNotEnabled)
        {
            if (installModLoaderPanelGameObject.activeSelf)
            {
                GoToZoomable(installModLoaderZoomableInstance);
            }
            else
            {
                GoToZoomable(zoomableInstanceIfNotEnabled);
            }

        }

        /// <summary>
        /// Rebuilds the whole list. modLoader.Reset runs first. PopulateAllMods must come before
        /// VerifyModOnOff, which reads dictModContent, and before VerifyModContents, which walks
        /// the rows. Text components are regathered because the rows changed, and the scroll
        /// returns to the top.
        /// </summary>
        public void Populate(bool clearModsContent = true)
        {
            modLoader.Reset();
            if (clearModsContent)
            {
                ClearModsContent();
            }

            PopulateAllMods();
            OrderAllModContents();

            VerifyIfPlayerNeedsInstallModLoader();
            VerifyModOnOff();

            GetAllTextComponents();
            UpdateActiveTextDisplay();
            ChangeActiveScrollBarValue(1);

            VerifyModContents();
        }

        /// <summary>
        /// With no loader, both warnings are hidden. If id "3170194409" is disabled, the mods
        /// warning shows and other rows lose their toggle, publish and update options. Otherwise
        /// the achievement warning shows and those options return.
        /// </summary>
        private void VerifyModContents()
        {
            if (!isModLoaderInstalled)
            {
                tmpAchievementWarning.enabled = false;
                tmpModsWarning.enabled = false;
                return;
            }
            if (modLoader.IsDisabledMod("3170194409", true))
            {
                tmpAchievementWarning.enabled = false;
                tmpModsWarning.enabled = true;
                HideToggleAndPublishAndUpdateOptions();
            }
            else
            {
                tmpAchievementWarning.enabled = true;
                tmpModsWarning.enabled = false;
                ShowToggleAndPublishAndUpdateOptions();
            }
        }

        /// <summary>
        /// Moves the loader row first, then reverses all children, each pass moving the current
        /// first child to index count-1-i. Traced with [L, A, B, C]: i=0 gives [A, B, C, L], i=1
        /// gives [B, C, A, L], i=2 gives [C, B, A, L].
        /// </summary>
        private void OrderAllModContents()
        {
            transformModLoaderContent.SetAsFirstSibling();
            for (int i = 0; i < transformModsContent.childCount - 1; i++)
            {
                transformModsContent.GetChild(0).SetSiblingIndex(transformModsContent.childCount - 1 - i);
            }
        }

        /// <summary>
        /// The install panel and its button are shown exactly when the loader isn't installed;
        /// navigation reads the panel's activeSelf to choose its target.
        /// </summary>
        private void VerifyIfPlayerNeedsInstallModLoader()
        {
            if (isModLoaderInstalled)
            {
                installModLoaderPanelGameObject.gameObject.SetActive(false);
                installModLoaderZoomableInstance.gameObject.SetActive(false);
            }
            else
            {
                installModLoaderPanelGameObject.gameObject.SetActive(true);
                installModLoaderZoomableInstance.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Builds a new list on every Populate from the TMP_Text components under each listed
        /// transform, then drops the loader warning text.
        /// </summary>
        private void GetAllTextComponents()
        {
            textElementsInTab = new List<TMP_Text>();
            for (int i = 0; i < transformsForTextComponents.Length; i++)
            {
                ListExtensions.AddItemsIfNotAlreadyOnList(textElementsInTab, transformsForTextComponents[i].GetComponentsInChildren<TMP_Text>().ToList());
            }
            
            textElementsInTab.Remove(tmpModLoaderWarning);
        }

        /// <summary>
        /// Returns every row except the loader row to the pool and empties the navigation list. The
        /// loader row stays because PopulateModLoader or PopulateModLoaderButtonToInstall refills
        /// it.
        /// </summary>
        private void ClearModsContent()
        {
            listModContentZoomableInstance.Clear();
            var modsContentChildren = transformModsContent.GetChildren();
            modsContentChildren.Remove(transformModLoaderContent);
            for (int i = modsContentChildren.Count - 1; i >= 0; i--)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(modsContentChildren[i].gameObject);
            }
        }

        /// <summary>
        /// Disabled ids that have no row in dictModContent, for example rows left out by the
        /// filter, are skipped.
        /// </summary>
        private void VerifyModOnOff()
        {
            var allDisabledIdMods = modLoader.GetAllDisabledIdMods();
            for (int i = 0; i < allDisabledIdMods.Count; i++)
            {
                var id = allDisabledIdMods[i];
                if (dictModContent.TryGetValue(id, out var modContent))
                {
                    modContent.SetToggleOnOff(false);
                }
            }
        }

        /// <summary>
        /// Without a readable loader, only the install placeholder is built and the flag stays
        /// false. Otherwise the ignore list starts with "3170194409" and gains the published ids of
        /// local projects, so PopulatePublishedMods skips entries already listed. All builds both
        /// sources, ModProjects builds only projects and ModsInstalled builds only published mods.
        /// Under ModProjects the loader row is hidden and taken out of navigation.
        /// </summary>
        public void PopulateAllMods()
        {
            dictModContent.Clear();
            if (isModLoaderInstalled)
            {
                isModLoaderInstalled = PopulateModLoader();
                if (!isModLoaderInstalled)
                {
                    PopulateModLoaderButtonToInstall();
                    return;
                }
            }
            else
            {
                PopulateModLoaderButtonToInstall();
                return;
            }
            List<string> ignorePublishedModsList = new List<string>();
            ignorePublishedModsList.Add("3170194409");

            if (dropdownFilter.value == (int)FilterInfo.All || dropdownFilter.value == (int)FilterInfo.ModProjects)
            {
                ignorePublishedModsList.AddRange(PopulateModProjects());
            }
            // Moves the loader row to the last index, after the project rows, so the published
            // rows appended next follow it.
            transformModLoaderContent.SetSiblingIndex(transformModsContent.GetLastChild().GetSiblingIndex());

            if (dropdownFilter.value == (int)FilterInfo.All || dropdownFilter.value == (int)FilterInfo.ModsInstalled)
            {
                PopulatePublishedMods(ignorePublishedModsList);
            }
            if (dropdownFilter.value == (int)FilterInfo.All || dropdownFilter.value == (int)FilterInfo.ModsInstalled)
            {
                transformModLoaderContent.gameObject.SetActive(true);
            }
            else
            {
                transformModLoaderContent.gameObject.SetActive(false);
                listModContentZoomableInstance.Remove(transformModLoaderContent.GetComponent<ZoomableInstance>());
            }
        }
        private void PopulatePublishedMods(List<string> ignorePublishedModsList)
        {
            var modsInstalledFolderInfoList = currentWorkshop.GetAllModsInstalledFolderInfo(ignorePublishedModsList);

            PopulateWorkshopMods(modsInstalledFolderInfoList);
        }

        /// <summary>
        /// Returns the published ids of local projects. Projects with publishedId "0" are ordered
        /// first, and OrderBy is stable, so the workshop's order holds otherwise. Each manifest is
        /// read twice, once to sort and once to build the row.
        /// </summary>
        private List<string> PopulateModProjects()
        {
            currentWorkshop.CreateModProjectsFolder();
            var modsProjectsDirectoryPaths = currentWorkshop.GetAllModsProjectsDirectoryPathsOrByLastWriteTime();

            modsProjectsDirectoryPaths = modsProjectsDirectoryPaths
            .OrderBy(a =>
            {
                using (StreamReader r = new System.IO.StreamReader(a + "\\modmanifest.json"))
                {
                    var json = r.ReadToEnd();
                    var data = JsonConvert.DeserializeObject<WorkshopBase.ModInfo>(json);
                    return data.publishedId != "0";
                }

            }).Select(a => a).ToList();
            List<string> listPublishedId = new List<string>();
            for (int i = 0; i < modsProjectsDirectoryPaths.Count; i++)
            {
                using (StreamReader r = new System.IO.StreamReader(modsProjectsDirectoryPaths[i] + "\\modmanifest.json"))
                {
                    var json = r.ReadToEnd();
                    var data = JsonConvert.DeserializeObject<WorkshopBase.ModInfo>(json);
                    var modContent = ReferenceSingleton<PoolHandler>.Instance.GetObject(modContentPrefab.name);
                    var modContentComp = modContent.GetComponent<ModContent>();
                    // DownloadItem is requested for every project's id, including "0".
                    currentWorkshop.DownloadItem(data.publishedId);
                    bool isPublished = data.publishedId != "0";
                    modContentComp.Populate(modsProjectsDirectoryPaths[i], data.title, true, isPublished, false, data.publishedId);
                    // Setting the parent appends the row as the last child.
                    modContent.transform.parent = transformModsContent;
                    if (data.publishedId != "0")
                    {
                        listPublishedId.Add(data.publishedId);
                    }
                    // Dictionary.Add throws if two rows share an Id.
                    dictModContent.Add(modContentComp.Id, modContentComp);
                    listModContentZoomableInstance.Add(modContent.GetComponent<ZoomableInstance>());
                }
            }
            // ToList hands the loader a copy of the ids.
            modLoader.TryToAddDisabledPublishedMod(listPublishedId.ToList());
            return listPublishedId;
        }

        /// <summary>
        /// Builds one pooled row per installed folder, marked as not a project and as published
        /// when its id isn't "0".
        /// </summary>
        private void PopulateWorkshopMods(List<WorkshopBase.ModFolderInfo> modsInstalledFolderInfoList)
        {

            for (int i = 0; i < modsInstalledFolderInfoList.Count; i++)
            {
                var path = modsInstalledFolderInfoList[i].folderPath;
                var modInfo = modsInstalledFolderInfoList[i].modInfo;
                var modContent = ReferenceSingleton<PoolHandler>.Instance.GetObject(modContentPrefab.name);
                var modContentComp = modContent.GetComponent<ModContent>();
                modContentComp.Populate(path, modInfo.title, false, modInfo.publishedId != "0", false, modInfo.publishedId);
                dictModContent.Add(modContentComp.Id, modContentComp);
                listModContentZoomableInstance.Add(modContent.GetComponent<ZoomableInstance>());
                modContent.transform.parent = transformModsContent;
            }
        }
        /// <summary>
        /// Reuses the loader row as an inert placeholder: no path, id "0", buttons disabled, loader
        /// warning shown. It is not added to dictModContent or to the navigation list.
        /// </summary>
        private void PopulateModLoaderButtonToInstall()
        {
            ModContent modContentComp = transformModLoaderContent.GetComponent<ModContent>();
            modContentComp.Populate("", "Astrea ModLoader", false, true, true, "0");
            modContentComp.DisableAllButons();
            tmpModLoaderWarning.gameObject.SetActive(true);
        }
        /// <summary>
        /// Returns false when the loader's folder info or its manifest is missing. Otherwise it
        /// fills the loader row, adds it as the first navigation entry and hides the warning.
        /// </summary>
        private bool PopulateModLoader()
        {
            var modLoaderFolderInfo = currentWorkshop.GetModLoaderInstalledFolderInfo();
            if (modLoaderFolderInfo == null || modLoaderFolderInfo.modInfo == null)
            {
                return false;
            }
            ModContent modContentComp = transformModLoaderContent.GetComponent<ModContent>();
            modContentComp.Populate(modLoaderFolderInfo.folderPath, modLoaderFolderInfo.modInfo.title, false, modLoaderFolderInfo.modInfo.publishedId != "0", true, modLoaderFolderInfo.modInfo.publishedId);
            dictModContent.Add("3170194409", modContentComp);
            listModContentZoomableInstance.Add(transformModLoaderContent.GetComponent<ZoomableInstance>());
            tmpModLoaderWarning.gameObject.SetActive(false);
            return true;
        }

        /// <summary>
        /// Switches the filter to All without firing its listener, rebuilds, then focuses and
        /// scrolls to the row whose Id matches.
        /// </summary>
        public void SelectMod(string id)
        {
            DropdownFilterGoToAll();
            Populate();
            int newCurrentListModIndex = listModContentZoomableInstance.FindIndex(a => a.GetComponent<ModContent>().Id == id);
            currentListModIndex = newCurrentListModIndex;
            var val = 1 - (float)currentListModIndex / (listModContentZoomableInstance.Count - 1);
            ChangeActiveScrollBarValue(val);
            isOnModContent = false;
            GoToZoomable(listModContentZoomableInstance[currentListModIndex]);
        }

        /// <summary>
        /// This method and ShowToggleAndPublishAndUpdateOptions act on every row except the one
        /// with Id "3170194409".
        /// </summary>
        private void HideToggleAndPublishAndUpdateOptions()
        {
            for (int i = 0; i < listModContentZoomableInstance.Count; i++)
            {
                var modContent = listModContentZoomableInstance[i].GetComponent<ModContent>();
                if (modContent.Id != "3170194409")
                {
                    modContent.HideToggleAndPublishAndUpdateOptions();
                }
            }
        }

        private void ShowToggleAndPublishAndUpdateOptions()
        {
            for (int i = 0; i < listModContentZoomableInstance.Count; i++)
            {
                var modContent = listModContentZoomableInstance[i].GetComponent<ModContent>();
                if (modContent.Id != "3170194409")
                {
                    modContent.ShowToggleAndPublishAndUpdateOptions();
                }
            }
        }

        public void ShowWarningPanelManifest()
        {
            OnEnterWarningPanelManifestEvent.Raise();
        }
        public void ShowWarningPanelModFolders()
        {
            OnEnterWarningPanelModFoldersEvent.Raise();
        }

        /// <summary>
        /// On quit, pending enable/disable choices are applied, then the workshop's
        /// InitializeModLoader is called. Unity's bool check skips a destroyed or unassigned
        /// loader.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (modLoader)
            {
                modLoader.ApplyEnableDisableMod();
            }
            if (currentWorkshop != null)
            {
                currentWorkshop.InitializeModLoader();
            }
        }

        /// <summary>
        /// Warnings and options are recomputed because toggling the loader row changes what other
        /// rows show.
        /// </summary>
        public void OnEnableDisableModEvent(string modFolderPath)
        {
            modLoader.EnableDisableMod(modFolderPath);
            VerifyModContents();
        }
        /// <summary>
        /// Does nothing without Steam; otherwise it updates the mod, sets the filter to All and
        /// rebuilds.
        /// </summary>
        public void OnUpdateMod(string modFolderPath)
        {
            if (!SteamManager.Initialized)
            {
                return;
            }
            currentWorkshop.UpdateMod(modFolderPath);
            DropdownFilterGoToAll();
            Populate();
        }
        public void OnPublishMod(string modFolderPath)
        {
            currentWorkshop.CreateItem(modFolderPath);
        }
        /// <summary>
        /// A folder named after its own published id is opened by id through the workshop; any
        /// other folder is opened as a local path.
        /// </summary>
        public void OnOpenModFolder(string modFolderPath)
        {
            var publishedId = currentWorkshop.GetPublishedIdByLocalPath(modFolderPath);
            if (Path.GetFileName(modFolderPath) == publishedId)
            {
                currentWorkshop.OpenMod(publishedId);
            }
            else
            {
                currentWorkshop.OpenModLocalFolder(modFolderPath);
            }
        }

        public void OnHowToMod()
        {
            currentWorkshop.OpenHowToMod();
        }

        /// <summary>
        /// Ignored without the loader. With a joystick the first row is focused; otherwise only the
        /// scroll resets.
        /// </summary>
        public void OnRefreshMods()
        {
            if (!isModLoaderInstalled)
            {
                return;
            }
            Populate();
            if (inputManager.IsJoystickBeingUsed)
            {
                GoToFirstMod();
            }
            else
            {
                ChangeActiveScrollBarValue(1);
            }
            UpdateActiveTextDisplay();
        }

        public void OnCreateNewMod()
        {
            if (!isModLoaderInstalled)
            {
                return;
            }
            // The filter goes back to All after the folder is created, so the new project is
            // listed.
            currentWorkshop.CreateNewLocalModFolder();
            DropdownFilterGoToAll();
            Populate();
            if (inputManager.IsJoystickBeingUsed)
            {
                GoToNewCreatedMod();
            }
            else
            {
                ChangeActiveScrollBarValue(1);
            }
        }

        /// <summary>
        /// SetValueWithoutNotify keeps onValueChanged from running Populate(true) through
        /// OnDropdownOnValueChanged, since callers run their own Populate right after.
        /// RefreshShownValue updates the caption.
        /// </summary>
        public void DropdownFilterGoToAll()
        {
            dropdownFilter.SetValueWithoutNotify((int)FilterInfo.All);
            dropdownFilter.RefreshShownValue();
        }
        /// <summary>
        /// Index 1 is the first row after the loader row, where projects without a published id are
        /// sorted first.
        /// </summary>
        private void GoToNewCreatedMod()
        {
            if (listModContentZoomableInstance.Count > 0)
            {
                currentListModIndex = 1;
                GoToZoomable(listModContentZoomableInstance[currentListModIndex]);
                var val = 1 - (float)currentListModIndex / (listModContentZoomableInstance.Count - 1);
                ChangeActiveScrollBarValue(val);
            }
        }

        private void GoToFirstMod()
        {
            if (listModContentZoomableInstance.Count > 0)
            {
                currentListModIndex = 0;
                GoToZoomable(listModContentZoomableInstance[currentListModIndex]);
                ChangeActiveScrollBarValue(1);
            }
        }

        public void OnInstallAstreaModLoader()
        {
            if (SteamManager.Initialized)
            {
                currentWorkshop.InstallModLoader();
            }
            else
            {
                currentWorkshop.OpenModLoader();
            }
        }

        public void OnOpenModBrowser()
        {
            currentWorkshop.OpenModBrowser();
        }

        /// <summary>
        /// The isOnModCanvas flag and the selection are set one frame later, so Update does not act
        /// on input during the frame the canvas opens.
        /// </summary>
        public void OnEnterModCanvas()
        {
            fadeCanvasGroup.Fade(true, null, fadeDurationOverride: -1);
            ChangeActiveScrollBarValue(1);
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnModCanvas = true;
                listeners.SetActive(true);
                if (inputManager.IsJoystickBeingUsed)
                {
                    GoToZoomable(browserModsZoomableInstance);
                }
            });
        }
        public void OnExitModCanvas()
        {
            fadeCanvasGroup.Fade(false, null, fadeDurationOverride: -1);

            GoToZoomable(null);
            isOnModCanvas = false;
            listeners.SetActive(false);
        }

        public void OnApplyChanges()
        {
            OnEnterApplyChangesPanelEvent.Raise();
        }

        public void OnEnterApplyChangesPanel()
        {
            isOnApplyChangesPanel = true;
        }
        /// <summary>
        /// Clearing the flag one frame later keeps Update ignoring input on the frame the panel
        /// closes.
        /// </summary>
        public void OnExitApplyChangesPanel()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnApplyChangesPanel = false;
            });
        }
        public void OnEnterWarningPanelManifest()
        {
            isOnWarningPanel = true;

        }
        public void OnEnterWarningPanelModFolders()
        {
            isOnWarningPanel = true;
        }
        /// <summary>
        /// Reselecting the current item refreshes text highlighting, while the flag clears a frame
        /// later, as with the apply panel.
        /// </summary>
        public void OnExitWarningPanel()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnWarningPanel = false;
            });

            GoToZoomable(currentZoomableInstance);
        }

        public void OnEnterCompleteModInstallationPanel()
        {
            isOnCompleteModInstallationPanel = true;

        }

        /// <summary>
        /// Ignored off the canvas or under a warning panel. value false resets row state and
        /// selects the browser button; true clears the selection. The filter dropdown is closed
        /// either way.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!isOnModCanvas)
            {
                return;
            }
            if (isOnWarningPanel)
            {
                return;
            }

            if (!value)
            {
                currentListModIndex = 0;
                currentModOptionsIndex = 0;
                isOnModContent = false;
                GoToZoomable(browserModsZoomableInstance);
            }
            else
            {
                GoToZoomable(null);
            }
            dropdownFilter.Hide();
        }
    }
}
