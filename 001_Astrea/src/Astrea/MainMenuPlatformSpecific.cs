/*
 * Drives gamepad and keyboard navigation of the main menu. A set of boolean flags records which
 * panel or canvas is open. Each frame, Update routes directions and button presses to one handler:
 * the title menu items, the studio and social logo rows, the patch-notes and mod buttons, or the
 * character selection and lore panel. Moving between title items and between characters is
 * spatial: the handler picks the item that lies in the pushed direction and is closest to the
 * current one. Public On... methods are entry points for other components; they set or clear the
 * panel flags and often re-enable this component. Start must run first, because it builds the
 * arrays and cached positions that every handler indexes. LaunchActivity closes open canvases and
 * opens the new-game or daily-run screen, depending on the game controller's pending activity.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Inherits currentZoomableInstance, HoverItem, UnHoverItem, ClickItem and ChangeSelectedItem
    /// from PlatformSpecificUtility. ClickItem returns a bool, and ClickCharacterSelectButton acts
    /// only when it is true.
    /// </summary>
    public class MainMenuPlatformSpecific : PlatformSpecificUtility
    {
        /// <summary>
        /// Start switches this camera to renderer index 0 of its Universal Render Pipeline camera
        /// data.
        /// </summary>
        [SerializeField] public Camera MainCamera;

        [Header("Configs")]
        [SerializeField] private Button TitleButton;
        /// <summary>
        /// The studio logos form one horizontal row and the social icons another, and both are
        /// walked with left and right. Moving left past social index 0 lands on the last studio
        /// logo, and moving right past the last studio logo lands on social index 0, so the two
        /// rows behave as one continuous strip.
        /// </summary>
        [SerializeField] private MouseOverButtons[] studioLogos;
        [SerializeField] private MouseOverButtons[] socialMedias;
        /// <summary>
        /// The logos' Image components are tweened with DOTween between normalColor and
        /// highlightColor over timeDurationTween seconds whenever they gain or lose focus.
        /// </summary>
        [SerializeField] private Color normalColor;
        [SerializeField] private Color highlightColor;
        [SerializeField] private float timeDurationTween;
        [SerializeField] private GameObject SettingsPanel;
        [SerializeField] private GameObject GameStatsPanel;
        [SerializeField] private GameObject CompendiumPanel;

        [Header("Menu Items")]
        [SerializeField] private GameObject NewGameMenuItem;
        [SerializeField] private GameObject ContinueMenuItem;
        [SerializeField] private GameObject DailyRunMenuItem;
        [SerializeField] private GameObject SettingsMenuItem;
        [SerializeField] private GameObject QuitMenuItem;
        [SerializeField] private GameObject StatisticsMenuItem;
        [SerializeField] private GameObject CompendiumMenuItem;
        [SerializeField] private GameObject TitleMenuCursor;

        [Header("Character Selection")]
        [SerializeField] private GameObject Planets;
        /// <summary>
        /// These back buttons are closed by invoking their onClick rather than by hiding panels
        /// directly, so the listeners wired to them run exactly as they would for a mouse click.
        /// </summary>
        [SerializeField] private Button backButtonCharMain;
        [SerializeField] private Button backButtonLoreMain;
        [SerializeField] private GameObject CharacterLorePanel;
        [SerializeField] private GameObject CharacterLorePanelPlayButton;
        /// <summary>
        /// Full set of difficulty entries. Only the ones active in the hierarchy are copied into
        /// difficultyLevelZoomableInstancesList, and that filtered list is what lore-panel
        /// navigation indexes.
        /// </summary>
        [SerializeField] private ZoomableInstance[] difficultyLevelZoomableInstances;
        /// <summary>
        /// These become the focus after a clicked arrow from anomalyLevelArrows or
        /// astreaLevelArrows has hidden itself, so focus stays inside the same difficulty group.
        /// </summary>
        [SerializeField] private ZoomableInstance anomalyLevelBackground;
        [SerializeField] private ZoomableInstance astreaLevelBackground;
        [SerializeField] private GameObject steamGameObject;

        [Header("Mods")]
        [SerializeField] private ZoomableInstance modSettingsButtonZoomableInstance;
        [SerializeField] private ZoomableInstance setsModsButton;

        [Header("Patch Notes")]
        [SerializeField] private ZoomableInstance patchNotesSettingsButtonZoomableInstance;
        [SerializeField] private LocalizedString patchNotesMenuItemLocalizedString;

        [Header("Run Customization")]
        [SerializeField] private ZoomableInstance runCustomizationButton;

        /// <summary>
        /// Arrow entries that ClickCharacterLorePanelButton uses to map a hidden arrow back to its
        /// group's background entry.
        /// </summary>
        [SerializeField] private List<ZoomableInstance> anomalyLevelArrows = new();
        [SerializeField] private List<ZoomableInstance> astreaLevelArrows = new();

        /// <summary>
        /// While this blocker reports IsActive, Update ignores all input.
        /// </summary>
        [Header("Mouse Input Blocker Canvas")]
        [SerializeField] private MouseInputBlockerCanvasCharacterSelection mouseInputBlockerCanvasCharacterSelection;

        /// <summary>
        /// Looked up from the singleton on every access rather than cached.
        /// </summary>
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        /// <summary>
        /// True only after the title button has revealed the items (itemsVisible) and while no
        /// settings, stats, compendium or character-select mode is on.
        /// </summary>
        private bool isTitleMenuActive => cursorScript.itemsVisible && !isSettingsMenuActive &&
                                         !isStatsMenuActive && !isCompendiumMenuActive && !isCharacterSelectActive;

        /// <summary>
        /// Built in SetupComponents. Its indices match titleMenuLocalPositions one to one.
        /// </summary>
        private GameObject[] titleMenuItems;

        /// <summary>
        /// Captured once at the end of Start. HandleMenuItems measures distances from the cursor's
        /// local position to these values, so items moved after Start are still judged at their
        /// starting spot.
        /// </summary>
        private Vector3[] titleMenuLocalPositions;

        private GalreNia.TitleMenuCursor cursorScript;
        private CanvasGroup compendiumCanvasGroup;

        /// <summary>
        /// HoverCharacterSelectButton and UnHoverCharacterSelectButton fall back to
        /// lockedCharacterSlots at the same index when a choose button is inactive, so the two
        /// arrays are expected to line up entry by entry.
        /// </summary>
        private GameObject[] chooseCharacterButtons;
        private GameObject[] lockedCharacterSlots;
        /// <summary>
        /// World positions cached by SetupPlanets. HandleCharacterSelection uses them for spatial
        /// navigation between characters.
        /// </summary>
        private Vector3[] characterSelectPositions;
        private Button[] characterSelectPanelButtons;

        /// <summary>
        /// -1 also while focus is inside the lore panel, because entering the panel clears it.
        /// </summary>
        private int selectedCharacterButtonIndex = -1; // represents the current character selected (lit) in the menu
        /// <summary>
        /// ClickCharacterSelectButton compares this with selectedCharacterButtonIndex. Equal values
        /// mean the character already shown was confirmed again, which moves focus into the lore
        /// panel.
        /// </summary>
        private int previewSelectedCharacterButtonIndex = -1; // represents the previous character selected before lighting on new one in the menu

        /// <summary>
        /// Entry 0 is the button with the extreme x, and entry 1 is another button within 0.1 units
        /// of that x, so each array describes a column of two.
        /// </summary>
        private int[] leftmostCharacterSelectIndices;
        private int[] rightmostCharacterSelectIndices;
        private int topLeftCharacterSelectIndex;
        private int bottomRightCharacterSelectIndex;

        private float characterLorePanelStartingXPos;

        [ShowNonSerializedField]
        private ZoomableInstance playButtonZoomable;
        [ShowNonSerializedField]
        private ZoomableInstance currentlySelectedLorePanelZoomable;
        [ShowNonSerializedField]
        private int selectedDifficultyLevelIndex = -1; // represents the current difficulty level being displayed in the menu
        /// <summary>
        /// Saved when moving down from a difficulty to the play button, and read when moving up
        /// again so focus returns to the same entry.
        /// </summary>
        private int previewDifficultyLevelsIndex = -1; // represents the previous difficulty level being displayed in the menu
        /// <summary>
        /// Decides where pressing right from the rightmost character column lands. True goes to
        /// sets-mods or play, and false goes to the first visible difficulty.
        /// </summary>
        private bool previewLorePanelItemWasPlayButton = true;

        private List<ZoomableInstance> difficultyLevelZoomableInstancesList = new();

        /// <summary>
        /// Mode flags set by the public callbacks. Update, isTitleMenuActive and GoToActivity read
        /// them to decide which canvas owns input.
        /// </summary>
        private bool isSettingsMenuActive = false;
        private bool isStatsMenuActive = false;
        private bool isCompendiumMenuActive = false;
        private bool isCharacterSelectActive = false;
        private bool isCharacterLorePanelActive = false;

        /// <summary>
        /// Only one of isSelectingSocial and isSelectingStudio is set at a time by the handlers.
        /// The matching index says which logo in that row is lit.
        /// </summary>
        private bool isSelectingSocial = false;
        private int currentIndexSocial = 0;
        private bool isSelectingStudio = false;
        private int currentIndexStudio = 0;
        private GameObject currentMenuItem;
        private Image[] studioLogosImages;
        private Image[] socialMediasImages;

        // in panels
        private bool isOnCredits = false;
        /// <summary>
        /// Every flag in this group is checked by IsInAnyPanel. While any of them is set, Update
        /// returns at once, so the open canvas gets the input alone.
        /// </summary>
        private bool isOnNewGamePanel = false;
        private bool isOnPatchNotesCanvas = false;
        private bool isOnModCanvas = false;
        /// <summary>
        /// The first confirmed character click clears isLorePanelAnimationEnded, which pauses
        /// Update until OnOpeningLorePanelAnimationEnded.
        /// OnClosingCharacterSelectScreenAnimationEnded restores this flag.
        /// </summary>
        private bool isSelectingCharacterFirstTime = true;
        private bool isLorePanelAnimationEnded = true;
        /// <summary>
        /// OnInitializeCharacterLorePanel clears it and OnOpeningLorePanelAnimationEnded sets it
        /// again. OnEscapePress does nothing while it is false.
        /// </summary>
        private bool isLorePanelAnimationEndedCanGoBackWithEsc = true;
        private bool isOnSetsModsCanvas = false;
        private bool isOnDailyRunCanvas = false;
        private bool isOnRunCustomization = false;
        /// <summary>
        /// Set true when the character-select or lore opening animation ends, and false when a
        /// closing one ends or a character is confirmed. GoToActivity waits on both values.
        /// </summary>
        private bool finishedCharSelectAnimation = false;

        /// <summary>
        /// The order matters. SetupComponents allocates titleMenuItems and titleMenuLocalPositions,
        /// SetupPlanets fills chooseCharacterButtons, SetupCharacters reads those buttons, and the
        /// final loop copies the item positions into the array allocated earlier.
        /// </summary>
        void Start()
        {
            MainCamera.transform.GetComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>().SetRenderer(0);
            SetupComponents();
            SetupPlanets();
            SetupCharacters();

            var tempFalse = false;
            // In the demo, or while the character progression is not unlocked, the patch-notes
            // button's label and Button are disabled and its object is hidden. The gamepad
            // handlers check its activeSelf, so navigation then skips it.
            if ((GameInitializer.isDemo || !ReferenceSingleton<AssetsReference>.Instance.Cellarius.CharacterProgression.CharacterUnlocked) || tempFalse) {
                patchNotesSettingsButtonZoomableInstance.GetComponentInChildren<TMPro.TMP_Text>().gameObject.SetActive(false);
                patchNotesSettingsButtonZoomableInstance.GetComponent<Button>().interactable = false;
                patchNotesSettingsButtonZoomableInstance.GetComponent<Button>().enabled = false;
                patchNotesSettingsButtonZoomableInstance.gameObject.SetActive(false);
            }

            for (var i = 0; i < titleMenuLocalPositions.Length; i++) {
                titleMenuLocalPositions[i] = titleMenuItems[i].transform.localPosition;
            }
        }

        /// <summary>
        /// Public entry for an external activity request. The work runs in the GoToActivity
        /// coroutine because it has to wait for menu animations.
        /// </summary>
        public void LaunchActivity() {
            StartCoroutine(GoToActivity());
        }

        /// <summary>
        /// Re-enables this component so Update resumes, and clears the controller's pending request
        /// so the animation-end callbacks may re-enable the component later. Each exit path of
        /// GoToActivity calls it.
        /// </summary>
        void ResetActivityLaunchRequest() {
            enabled = true;

            GameController gameController = ReferenceSingleton<AssetsReference>.Instance.GameController;

            if (gameController != null) {
                gameController.launchingActivity = false;
                gameController.activityType = GameController.ActivityType.None;
            }
        }

        /// <summary>
        /// Loads run data, then returns early when no request is pending. If a saved run matches
        /// the request, it continues that run. Otherwise it marks a main or daily-run launch,
        /// disables input, closes any open canvas, reveals the title items, backs out of character
        /// select if needed, and opens the target screen.
        /// </summary>
        IEnumerator GoToActivity() {
            Debug.Log("[KF Activity] Launching Activity.");

            // A failed load is only logged, and the coroutine goes on with whatever run data the
            // save system holds.
            try {
                ReferenceSingleton<AssetsReference>.Instance.SaveSystem.LoadRunData();
            } catch {
                Debug.Log("[KF Activity] Failed to load run data.");
            }

            Debug.Log("[KF Activity] Do everything else.");

            GameController gameController = ReferenceSingleton<AssetsReference>.Instance.GameController;

            bool isDailyRun = gameController.IsDailyRun;
            bool launchingMainActivity = false;
            bool launchingDailyRunActivity = false;

            // No pending launch, or an activity type of None, means there is nothing to do.
            if (!gameController.launchingActivity || gameController.activityType == GameController.ActivityType.None) {
                ResetActivityLaunchRequest();
                yield break;
            }

            // Continuing needs a saved run seed, a finished tutorial, and a daily flag that
            // matches the requested type. For example, IsDailyRun true with DailyRun continues the
            // run, while IsDailyRun false with DailyRun falls to the else branch and opens the
            // daily-run screen. After ContinueGame, both launch flags stay false, so the steps
            // below only close canvases.
            if (ReferenceSingleton<AssetsReference>.Instance.SaveSystem.HasRunSeedKey() && ReferenceSingleton<AssetsReference>.Instance.SaveSystem.PlayerAlreadyPlayedTutorial()
                && (!isDailyRun && gameController.activityType == GameController.ActivityType.MainActivity || isDailyRun && gameController.activityType == GameController.ActivityType.DailyRun)
                ) {
                gameController.ContinueGame();
            } else {
                if (gameController.activityType == GameController.ActivityType.MainActivity) {
                    // The character select screen is already open, so nothing else needs to be
                    // opened.
                    if (isCharacterSelectActive) {
                        ResetActivityLaunchRequest();
                        yield break;
                    }

                    launchingMainActivity = true;
                } else if (gameController.activityType == GameController.ActivityType.DailyRun) {
                    if (isOnDailyRunCanvas) {
                        ResetActivityLaunchRequest();
                        yield break;
                    }

                    launchingDailyRunActivity = true;
                }
            }

            // Disabled so Update cannot read input while canvases close. The animation-end
            // callbacks also skip re-enabling while launchingActivity is set, leaving
            // ResetActivityLaunchRequest to turn input back on.
            enabled = false;

            // close whatever canvas is open
            ModCanvas modCanvas = FindObjectOfType<ModCanvas>();

            // The mod canvas is closed whenever one is found. The patch-notes, stats, compendium
            // and settings canvases below are closed only when their own flag says they are open.
            if (modCanvas != null) {
                modCanvas.GoBack();
            }

            PatchNotesCanvas patchNotesCanvas = FindObjectOfType<PatchNotesCanvas>();

            if (patchNotesCanvas != null && isOnPatchNotesCanvas) {
                patchNotesCanvas.GoBack();
            }

            BackButtonWithToggleBasedOnInputGameStats gameStats = FindObjectOfType<BackButtonWithToggleBasedOnInputGameStats>();

            if (gameStats != null && isStatsMenuActive) {
                gameStats.GoBack();
            }

            BackButtonWithToggleBasedOnInputCompendium compendium = FindObjectOfType<BackButtonWithToggleBasedOnInputCompendium>();

            if (compendium != null && isCompendiumMenuActive) {
                compendium.GoBack();
            }

            SettingsMenuPlatformSpecific settingsMenu = FindObjectOfType<SettingsMenuPlatformSpecific>();

            if (settingsMenu != null && isSettingsMenuActive) {
                settingsMenu.GoBack();
            }

            // While only the title logo is showing, the menu items do not exist for navigation
            // yet, so the title button is pressed first.
            if (!cursorScript.itemsVisible) {
                TitleButton.onClick.Invoke();
            }

            // Leaves character select unless the main activity was requested, since that activity
            // wants this screen. It first waits for the opening animation so the back button is
            // not pressed mid-animation. Then it waits for finishedCharSelectAnimation to go
            // false, which the closing animation callbacks set, before continuing.
            if (!launchingMainActivity && (isCharacterSelectActive || isCharacterLorePanelActive)) {
                yield return new WaitUntil(() => finishedCharSelectAnimation);

                RunCustomizationCanvas runCustomizationCanvas = FindObjectOfType<RunCustomizationCanvas>();

                if (runCustomizationCanvas != null) {
                    runCustomizationCanvas.GoBack();
                    isOnRunCustomization = false;
                }

                if (isCharacterLorePanelActive) {
                    backButtonLoreMain.onClick.Invoke();
                } else {
                    backButtonCharMain.onClick.Invoke();
                }

                isCharacterLorePanelActive = false;
                isCharacterSelectActive = false;

                yield return new WaitUntil(() => !finishedCharSelectAnimation);
            }

            // The daily-run canvas stays open only when the daily run is the target.
            if (!launchingDailyRunActivity) {
                DailyRunCanvas dailyRunCanvas = FindObjectOfType<DailyRunCanvas>();

                if (dailyRunCanvas != null) {
                    dailyRunCanvas.GoBack();
                }
            }

            // open the desired canvas
            if (launchingMainActivity && !isCharacterSelectActive) {
                // Clicking New Game opens character select, and the hover pair moves the highlight
                // there. Waiting for the opening animation keeps ResetActivityLaunchRequest from
                // re-enabling input too early.
                NewGameMenuItem.GetComponent<Button>().onClick.Invoke();

                UnHoverItem(currentMenuItem);
                HoverItem(NewGameMenuItem);

                yield return new WaitUntil(() => finishedCharSelectAnimation);
            } else if (launchingDailyRunActivity && !isOnDailyRunCanvas) {
                // The daily-run screen has no animation flag to wait for, so the request is reset
                // right after the click.
                DailyRunMenuItem.GetComponent<Button>().onClick.Invoke();

                UnHoverItem(currentMenuItem);
                HoverItem(DailyRunMenuItem);
            }

            ResetActivityLaunchRequest();
            yield return null;
        }

        /// <summary>
        /// Finds the two columns at the screen edges from the buttons' x positions, then picks the
        /// upper button of the left column and the lower button of the right column. For example,
        /// with buttons at x = -3 (y = 1), -3 (y = -1) and 3 (y = 1), 3 (y = -1), the first -3
        /// button seen becomes leftmost[0], the other becomes leftmost[1], and top-left is the one
        /// with y = 1.
        /// </summary>
        void SetupCharacters() {
            // maxX starts at 0, so a button counts as rightmost only when its x is above 0. If
            // every x is 0 or below, index 0 is kept.
            float minX = float.MaxValue, maxX = 0;
            rightmostCharacterSelectIndices = new int[2];
            leftmostCharacterSelectIndices = new int[2];

            for (int i = 0; i < chooseCharacterButtons.Length; i++) {
                if (chooseCharacterButtons[i].transform.position.x < minX) {
                    minX = chooseCharacterButtons[i].transform.position.x;
                    leftmostCharacterSelectIndices[0] = i;
                }
                if (chooseCharacterButtons[i].transform.position.x > maxX) {
                    maxX = chooseCharacterButtons[i].transform.position.x;
                    rightmostCharacterSelectIndices[0] = i;
                }
            }

            // Looks for a second button in each edge column, within 0.1 units of the same x. If a
            // column has no partner, entry 1 keeps its default of 0.
            for (int i = 0; i < chooseCharacterButtons.Length; i++) {
                if (i != leftmostCharacterSelectIndices[0] && Mathf.Abs(chooseCharacterButtons[i].transform.position.x - chooseCharacterButtons[leftmostCharacterSelectIndices[0]].transform.position.x) < 0.1f) {
                    leftmostCharacterSelectIndices[1] = i;
                }
                if (i != rightmostCharacterSelectIndices[0] && Mathf.Abs(chooseCharacterButtons[i].transform.position.x - chooseCharacterButtons[rightmostCharacterSelectIndices[0]].transform.position.x) < 0.1f) {
                    rightmostCharacterSelectIndices[1] = i;
                }
            }

            // When both y values are equal, entry 0 becomes the top-left button.
            if (chooseCharacterButtons[leftmostCharacterSelectIndices[0]].transform.position.y
                < chooseCharacterButtons[leftmostCharacterSelectIndices[1]].transform.position.y) {
                topLeftCharacterSelectIndex = leftmostCharacterSelectIndices[1];
            } else {
                topLeftCharacterSelectIndex = leftmostCharacterSelectIndices[0];
            }

            // Entry 0 is bottom-right only if it is strictly lower. Otherwise, including on equal
            // y, entry 1 is used.
            if (chooseCharacterButtons[rightmostCharacterSelectIndices[0]].transform.position.y
                < chooseCharacterButtons[rightmostCharacterSelectIndices[1]].transform.position.y) {
                bottomRightCharacterSelectIndex = rightmostCharacterSelectIndices[0];
            } else {
                bottomRightCharacterSelectIndex = rightmostCharacterSelectIndices[1];
            }

            characterLorePanelStartingXPos = CharacterLorePanel.transform.localPosition.x;

            playButtonZoomable = CharacterLorePanelPlayButton.GetComponent<ZoomableInstance>();
        }

        /// <summary>
        /// Splits every MouseOverButtons under Planets, including inactive ones, into choosable
        /// characters (those with a ChooseCharacterButton) and locked slots. Each list keeps the
        /// hierarchy order that GetComponentsInChildren returns.
        /// </summary>
        void SetupPlanets() {
            MouseOverButtons[] allMouseOverButtons = Planets.GetComponentsInChildren<MouseOverButtons>(true);
            var unselectableCharacters = new List<GameObject>();
            var chooseCharacters = new List<GameObject>();

            for (var i = 0; i < allMouseOverButtons.Length; i++) {
                if (allMouseOverButtons[i].GetComponent<ChooseCharacterButton>() != null) {
                    chooseCharacters.Add(allMouseOverButtons[i].gameObject);
                    continue;
                }

                unselectableCharacters.Add(allMouseOverButtons[i].gameObject);
            }

            lockedCharacterSlots = unselectableCharacters.ToArray();
            chooseCharacterButtons = chooseCharacters.ToArray();

            // World positions are cached once, so planets that move after Start are still
            // navigated by their starting positions.
            characterSelectPositions = new Vector3[chooseCharacterButtons.Length];
            for (int i = 0; i < chooseCharacterButtons.Length; i++) {
                characterSelectPositions[i] = chooseCharacterButtons[i].transform.position;
            }

            characterSelectPanelButtons = CharacterLorePanel.GetComponentsInChildren<Button>(true);
        }

        /// <summary>
        /// Puts every studio and social logo into its unhovered state and starts tweening it to
        /// normalColor. It then builds the title item list, allocates the matching position array
        /// for Start to fill, and caches the cursor script and the compendium's CanvasGroup.
        /// </summary>
        void SetupComponents() {
            studioLogosImages = new Image[studioLogos.Length];
            for (int i = 0; i < studioLogosImages.Length; i++) {
                studioLogosImages[i] = studioLogos[i].GetComponent<Image>();
                studioLogos[i].OnMouseExit();
                studioLogosImages[i].DOColor(normalColor, timeDurationTween);
            }

            socialMediasImages = new Image[socialMedias.Length];
            for (int i = 0; i < socialMedias.Length; i++) {
                socialMediasImages[i] = socialMedias[i].GetComponent<Image>();
                socialMedias[i].OnMouseExit();
                socialMediasImages[i].DOColor(normalColor, timeDurationTween);
            }

            // Navigation between these items is spatial, so this order matters only for pairing
            // each item with its entry in titleMenuLocalPositions.
            titleMenuItems = new GameObject[] {
                NewGameMenuItem, ContinueMenuItem, DailyRunMenuItem, SettingsMenuItem,
                StatisticsMenuItem, CompendiumMenuItem, QuitMenuItem
            };
            titleMenuLocalPositions = new Vector3[titleMenuItems.Length];
            cursorScript = TitleMenuCursor.GetComponent<GalreNia.TitleMenuCursor>();
            compendiumCanvasGroup = CompendiumPanel.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// The guards run in order: the character-select blocker, an unfinished lore animation, and
        /// any open panel each stop all menu input for the frame.
        /// </summary>
        void Update() {
            if (mouseInputBlockerCanvasCharacterSelection.IsActive()) return;
            if (!isLorePanelAnimationEnded) return;
            if (IsInAnyPanel()) return;

            // Releasing Start while the title items are visible moves the highlight to Settings
            // and clicks it, deferred by one frame through InvokeAfterFrame. This runs before the
            // joystick check, so it also applies when no joystick is in use.
            if (inputManager.GetStartButtonUp() && cursorScript.itemsVisible) {
                InvokeAlternatives.InvokeAfterFrame(this, () => {
                    UnHoverItem(currentMenuItem);
                    currentMenuItem = SettingsMenuItem;
                    HoverItem(currentMenuItem);
                    ClickItem(currentMenuItem);
                }, false);
            }

            // Everything below is gamepad navigation. Mouse users drive the menu through the
            // buttons' own pointer handling.
            if (!inputManager.IsJoystickBeingUsed) return;

            bool vinputUp = inputManager.GetVerticalAxisUp();
            bool vinputDown = inputManager.GetVerticalAxisDown();
            bool hinputLeft = inputManager.GetHorizontalAxisLeft();
            bool hinputRight = inputManager.GetHorizontalAxisRight();
            bool select = inputManager.GetSelectButtonUp();

            // Any input while only the title logo is shown reveals the items, highlights New Game,
            // and uses up that frame's input.
            if (!cursorScript.itemsVisible && inputManager.GetAnyInput()) {
                TitleButton.onClick.Invoke();
                HoverItem(NewGameMenuItem);
                return;
            }

            // With the patch-notes button focused, left or up returns to the remembered title
            // item. Down goes to the mod button if one exists, otherwise to the first social icon
            // when that row is active. Select clicks the button.
            if (currentZoomableInstance == patchNotesSettingsButtonZoomableInstance) {
                if (hinputLeft || vinputUp) {
                    UnHoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                    ChangeSelectedItem(currentMenuItem);
                } else if (vinputDown) {
                    if (modSettingsButtonZoomableInstance != null) {
                        UnHoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                        HoverItem(modSettingsButtonZoomableInstance.gameObject);
                    } else if (socialMedias[0].gameObject.activeSelf) {
                        isSelectingSocial = true;
                        UnHoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                        currentIndexSocial = 0;
                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                    }
                } else if (select) {
                    UnHoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                    ClickItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                }
            } else if (modSettingsButtonZoomableInstance != null && currentZoomableInstance == modSettingsButtonZoomableInstance) {
                if (vinputUp) {
                    if (patchNotesSettingsButtonZoomableInstance.gameObject.activeSelf) {
                        UnHoverItem(modSettingsButtonZoomableInstance.gameObject);
                        HoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                    }
                } else if (hinputLeft) {
                    UnHoverItem(modSettingsButtonZoomableInstance.gameObject);
                    ChangeSelectedItem(currentMenuItem);
                } else if (vinputDown) {
                    isSelectingSocial = true;
                    UnHoverItem(modSettingsButtonZoomableInstance.gameObject);
                    currentIndexSocial = 0;
                    socialMedias[currentIndexSocial].OnMouseOver();
                    socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                } else if (select) {
                    UnHoverItem(modSettingsButtonZoomableInstance.gameObject);
                    ClickItem(modSettingsButtonZoomableInstance.gameObject);
                }
            } else if (isSelectingSocial || isSelectingStudio) {
                HandleSocialMedias(vinputUp, hinputLeft, vinputDown, hinputRight, select);
            } else if (isTitleMenuActive) {
                HandleMenuItems(vinputUp, hinputLeft, vinputDown, hinputRight, select);
            } else if (isCharacterSelectActive) {
                HandleCharacterSelection(vinputUp, hinputLeft, vinputDown, hinputRight, select);
            }
        }

        /// <summary>
        /// The character-select flags are not included here. Update handles those screens itself
        /// instead of stopping on them.
        /// </summary>
        bool IsInAnyPanel() {
            if (isOnCredits) return true;
            if (isOnNewGamePanel) return true;
            if (isOnPatchNotesCanvas) return true;
            if (isOnModCanvas) return true;
            if (isSettingsMenuActive) return true;
            if (isCompendiumMenuActive) return true;
            if (isStatsMenuActive) return true;
            if (isOnDailyRunCanvas) return true;
            if (isOnRunCustomization) return true;
            if (isOnSetsModsCanvas) return true;
            return false;
        }

        /// <summary>
        /// Handles one direction per frame, in the order up, left, right, then select. Down does
        /// nothing while a logo row has focus.
        /// </summary>
        void HandleSocialMedias(bool axisUp, bool axisLeft, bool axisDown, bool axisRight, bool select) {
            // Up from the studio row returns to the remembered title item. Up from the social row
            // tries the mod button, then patch notes, then the title item, taking the first that
            // is present and active.
            if (axisUp) {
                if (isSelectingStudio) {
                    UnHoverSelectedStudio();
                    HoverItem(currentMenuItem);
                } else if (isSelectingSocial) {
                    UnHoverSelectedSocial();

                    if (modSettingsButtonZoomableInstance != null && modSettingsButtonZoomableInstance.gameObject.activeSelf) {
                        HoverItem(modSettingsButtonZoomableInstance.gameObject);
                    } else if (patchNotesSettingsButtonZoomableInstance.gameObject.activeSelf) {
                        HoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                    } else {
                        ChangeSelectedItem(currentMenuItem);
                    }
                }
            } else if (axisLeft) {
                if (isSelectingStudio) {
                    studioLogos[currentIndexStudio].OnMouseExit();
                    studioLogosImages[currentIndexStudio].DOColor(normalColor, timeDurationTween);
                    currentIndexStudio--;

                    // Left stops at the first studio logo.
                    if (currentIndexStudio < 0) {
                        currentIndexStudio = 0;
                    }

                    studioLogos[currentIndexStudio].OnMouseOver();
                    studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                } else if (isSelectingSocial) {
                    socialMedias[currentIndexSocial].OnMouseExit();
                    socialMediasImages[currentIndexSocial].DOColor(normalColor, timeDurationTween);
                    currentIndexSocial--;

                    // Wraps from the social row into the studio row. For example, with three
                    // studio logos, left from social index 0 lights studio index 2.
                    if (currentIndexSocial < 0) {
                        isSelectingSocial = false;
                        isSelectingStudio = true;
                        currentIndexSocial = 0;
                        currentIndexStudio = studioLogos.Length - 1;
                        studioLogos[currentIndexStudio].OnMouseOver();
                        studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                        return;
                    }

                    socialMedias[currentIndexSocial].OnMouseOver();
                    socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                }
            } else if (axisRight) {
                if (isSelectingStudio) {
                    studioLogos[currentIndexStudio].OnMouseExit();
                    studioLogosImages[currentIndexStudio].DOColor(normalColor, timeDurationTween);
                    currentIndexStudio++;

                    // Wraps from the last studio logo into the social row at index 0.
                    if (currentIndexStudio >= studioLogos.Length) {
                        isSelectingSocial = true;
                        isSelectingStudio = false;
                        currentIndexStudio = studioLogos.Length - 1;
                        currentIndexSocial = 0;
                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                        return;
                    }

                    studioLogos[currentIndexStudio].OnMouseOver();
                    studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                } else if (isSelectingSocial) {
                    socialMedias[currentIndexSocial].OnMouseExit();
                    socialMediasImages[currentIndexSocial].DOColor(normalColor, timeDurationTween);
                    currentIndexSocial++;

                    // Right stops at the last social icon.
                    if (currentIndexSocial >= socialMedias.Length) {
                        currentIndexSocial = socialMedias.Length - 1;
                    }

                    socialMedias[currentIndexSocial].OnMouseOver();
                    socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                }
            } else if (inputManager.GetSelectButtonUp()) {
                // Select opens the link through the OpenUrl component on the lit logo.
                if (isSelectingStudio) {
                    studioLogos[currentIndexStudio].GetComponent<OpenUrl>().OpenUrlButtonPressed();
                } else {
                    socialMedias[currentIndexSocial].GetComponent<OpenUrl>().OpenUrlButtonPressed();
                }
            }
        }

        /// <summary>
        /// Only unhighlights the lit icon and clears the row flag. The index is kept, and callers
        /// reset it where needed.
        /// </summary>
        void UnHoverSelectedSocial() {
            socialMedias[currentIndexSocial].OnMouseExit();
            socialMediasImages[currentIndexSocial].DOColor(normalColor, timeDurationTween);
            isSelectingSocial = false;
        }

        void UnHoverSelectedStudio() {
            studioLogos[currentIndexStudio].OnMouseExit();
            studioLogosImages[currentIndexStudio].DOColor(normalColor, timeDurationTween);
            isSelectingStudio = false;
        }

        /// <summary>
        /// Spatial search over the active title items. For each item, minimumOffset is how far it
        /// lies in the pushed direction from the cursor, and orthogonalOffset holds the
        /// straight-line distance. An item qualifies when both exceed 20 units, and the closest
        /// qualifying item wins. If another qualifying item has both values within 20 of the
        /// current best, it counts as a tie, and a tie blocks the move. For example, with the
        /// cursor at (0,0) pressing up and items at (0,60) and (0,120), the first becomes best, the
        /// second differs by 60 and is farther, so the cursor moves to (0,60).
        /// </summary>
        void HandleMenuItems(bool axisUp, bool axisLeft, bool axisDown, bool axisRight, bool select) {
            GameObject switchTarget = null;
            GameObject currentTouchingTarget = null;

            float targetMinimumOffset = float.MaxValue;
            float targetOrthogonalOffset = float.MaxValue;
            int acceptedOffsetCount = 0;

            var cursorPosition = TitleMenuCursor.transform.localPosition;

            // Items at the edge of the menu first get a chance to jump to the patch-notes button
            // or a logo row. If that jump takes the input, no spatial search runs.
            if (TryToGoSocialOrStudioLogos(axisLeft, axisDown, axisRight)) return;

            for (var i = 0; i < titleMenuItems.Length; i++) {
                GameObject item = titleMenuItems[i];

                if (!item.activeSelf) {
                    continue;
                }

                float minimumOffset = 0.0f;
                float orthogonalOffset = Vector2.Distance(titleMenuLocalPositions[i], cursorPosition);

                if (axisUp) {
                    minimumOffset = titleMenuLocalPositions[i].y - cursorPosition.y;
                } else if (axisLeft) {
                    minimumOffset = cursorPosition.x - titleMenuLocalPositions[i].x;
                } else if (axisDown) {
                    minimumOffset = cursorPosition.y - titleMenuLocalPositions[i].y;
                } else if (axisRight) {
                    minimumOffset = titleMenuLocalPositions[i].x - cursorPosition.x;
                }

                // The item within 20 units of the cursor is the one it is sitting on. That item is
                // unhovered when the cursor moves and clicked on select.
                if (select || axisUp || axisDown || axisLeft || axisRight) {
                    if (orthogonalOffset < 20) {
                        currentTouchingTarget = titleMenuItems[i];
                    }
                }

                if (minimumOffset > 20 && orthogonalOffset > 20) {
                    if (targetMinimumOffset < float.MaxValue &&
                        targetOrthogonalOffset < float.MaxValue &&
                        Mathf.Abs(targetMinimumOffset - minimumOffset) < 20 &&
                        Mathf.Abs(targetOrthogonalOffset - orthogonalOffset) < 20) {
                        acceptedOffsetCount++;
                    } else if (orthogonalOffset < targetOrthogonalOffset) {
                        switchTarget = item;
                        acceptedOffsetCount = 1;

                        targetMinimumOffset = minimumOffset;
                        targetOrthogonalOffset = orthogonalOffset;
                    }
                }
            }

            // Moves only when exactly one best candidate was found.
            if (switchTarget != null && acceptedOffsetCount == 1) {
                UnHoverItem(currentTouchingTarget);
                HoverItem(switchTarget);
                currentMenuItem = switchTarget;
            }

            if (select && currentTouchingTarget != null) {
                // New Game disables input and switches to character-select mode before the click.
                // OnOpeningCharacterSelectScreenAnimationEnded re-enables input when the screen
                // has opened.
                if (currentTouchingTarget == NewGameMenuItem) {
                    enabled = false;
                    currentlySelectedLorePanelZoomable = null;
                    isCharacterSelectActive = true;
                    isCharacterLorePanelActive = false;
                }

                Button button = currentTouchingTarget.GetComponent<Button>();

                // A disabled Button component makes select do nothing. Continue also disables this
                // component after its click.
                if (button.enabled) {
                    button.onClick.Invoke();
                    inputManager.FadeHighlight(null);

                    if (button.gameObject == ContinueMenuItem) {
                        enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when it has used the input. Quit with down enters the social row.
        /// Statistics with left enters the last studio logo, but only if that logo is active, so
        /// otherwise normal navigation goes on. Settings with right goes to patch notes or the
        /// social row. Quit-down and Settings-right use the input even when nothing was visible to
        /// move to.
        /// </summary>
        bool TryToGoSocialOrStudioLogos(bool axisLeft, bool axisDown, bool axisRight) {
            if (currentMenuItem == QuitMenuItem) {
                if (axisDown) {
                    if (socialMediasImages[currentIndexSocial].gameObject.activeSelf) {
                        isSelectingSocial = true;
                        UnHoverItem(currentMenuItem);
                        currentIndexSocial = 0;
                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                    }

                    return true;
                }
            } else if (currentMenuItem == StatisticsMenuItem) {
                if (axisLeft) {
                    currentIndexStudio = studioLogos.Length - 1;

                    if (studioLogos[currentIndexStudio].gameObject.activeSelf) {
                        isSelectingStudio = true;
                        UnHoverItem(currentMenuItem);
                        studioLogos[currentIndexStudio].OnMouseOver();
                        studioLogosImages[currentIndexStudio].DOColor(highlightColor, timeDurationTween);
                        return true;
                    }
                }
            } else if (currentMenuItem == SettingsMenuItem) {
                if (axisRight) {
                    if (patchNotesSettingsButtonZoomableInstance.gameObject.activeSelf) {
                        UnHoverItem(currentMenuItem);
                        HoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
                    } else if (socialMediasImages[currentIndexSocial].gameObject.activeSelf) {
                        isSelectingSocial = true;
                        UnHoverItem(currentMenuItem);
                        currentIndexSocial = 0;
                        socialMedias[currentIndexSocial].OnMouseOver();
                        socialMediasImages[currentIndexSocial].DOColor(highlightColor, timeDurationTween);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same spatial search as HandleMenuItems, but in world units with a 0.01 threshold. When
        /// no character move is possible, lore-panel navigation runs instead, and select, cancel
        /// and start are handled last.
        /// </summary>
        void HandleCharacterSelection(bool axisUp, bool axisLeft, bool axisDown, bool axisRight, bool select) {

            int targetIndex = -1;

            float targetMinimumOffset = float.MaxValue;
            float targetOrthogonalOffset = float.MaxValue;
            int acceptedOffsetCount = 0;

            // With no character lit, the loop below stops at once, so this zero position is never
            // measured against.
            var cursorPosition = (selectedCharacterButtonIndex >= 0) ? characterSelectPositions[selectedCharacterButtonIndex] : Vector3.zero;

            for (int i = 0; i < chooseCharacterButtons.Length; i++) {
                if (selectedCharacterButtonIndex < 0) break;
                if (i == selectedCharacterButtonIndex) continue;

                float minimumOffset = 0.0f;
                float orthogonalOffset = Vector2.Distance(characterSelectPositions[i], cursorPosition);

                if (axisUp) {
                    minimumOffset = characterSelectPositions[i].y - cursorPosition.y;
                } else if (axisLeft) {
                    minimumOffset = cursorPosition.x - characterSelectPositions[i].x;
                } else if (axisDown) {
                    minimumOffset = cursorPosition.y - characterSelectPositions[i].y;
                } else if (axisRight) {
                    minimumOffset = characterSelectPositions[i].x - cursorPosition.x;
                }

                if (minimumOffset > 0.01f && orthogonalOffset > 0.01f) {
                    if (targetMinimumOffset < float.MaxValue &&
                        targetOrthogonalOffset < float.MaxValue &&
                        Mathf.Abs(targetMinimumOffset - minimumOffset) < 0.01f &&
                        Mathf.Abs(targetOrthogonalOffset - orthogonalOffset) < 0.01f) {
                        acceptedOffsetCount++;
                    } else if ((minimumOffset < targetMinimumOffset && (Mathf.Abs(targetMinimumOffset - minimumOffset) >= 0.01f))
                        || orthogonalOffset < targetOrthogonalOffset) {
                        targetIndex = i;
                        acceptedOffsetCount = 1;

                        targetMinimumOffset = minimumOffset;
                        targetOrthogonalOffset = orthogonalOffset;
                    }
                }
            }

            // Since every candidate has a positive offset, this amounts to requiring exactly one
            // best candidate. Ties fall through to the lore-panel branch.
            if (targetMinimumOffset >= 0.0f && acceptedOffsetCount == 1) {
                UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                HoverCharacterSelectButton(targetIndex);
            } else if (isCharacterLorePanelActive) {
                // Right from a button in the rightmost column enters the lore panel. It goes to
                // sets-mods or play if that is where focus last came from, otherwise to the first
                // visible difficulty. Afterwards the lit character is kept in
                // previewSelectedCharacterButtonIndex and cleared, so left from the panel can
                // return to it.
                if (axisRight && selectedCharacterButtonIndex != -1) {
                    for (int i = 0; i < rightmostCharacterSelectIndices.Length; i++) {
                        if (selectedCharacterButtonIndex == rightmostCharacterSelectIndices[i]) {
                            UnHoverCharacterSelectButton(selectedCharacterButtonIndex);

                            if (previewLorePanelItemWasPlayButton) {
                                if (setsModsButton.gameObject.activeSelf) {
                                    HoverCharacterLorePanelButton(setsModsButton);
                                } else {
                                    HoverCharacterLorePanelButton(playButtonZoomable);
                                }
                            } else {
                                UpdateDifficultyLevelZoomableInstancesList();

                                // Focus enters at the first difficulty, so the remembered
                                // difficulty is set to 0 as well.
                                previewDifficultyLevelsIndex = 0;

                                if (difficultyLevelZoomableInstancesList.Count > 0) {
                                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                                } else if (setsModsButton.gameObject.activeSelf) {
                                    HoverCharacterLorePanelButton(setsModsButton);
                                } else {
                                    HoverCharacterLorePanelButton(playButtonZoomable);
                                }
                            }
                        }
                    }

                    previewSelectedCharacterButtonIndex = selectedCharacterButtonIndex;
                    selectedCharacterButtonIndex = -1;
                } else if (currentlySelectedLorePanelZoomable == runCustomizationButton) {
                    if (axisLeft) {
                        UnHoverCharacterLorePanelButton(setsModsButton);
                        HoverCharacterLorePanelButton(playButtonZoomable);
                    } else if (axisUp) {
                        UpdateDifficultyLevelZoomableInstancesList();
                        if (difficultyLevelZoomableInstancesList.Count > 0) {
                            UnHoverCharacterLorePanelButton(setsModsButton);
                            UnHoverCharacterLorePanelButton(playButtonZoomable);

                            if (previewDifficultyLevelsIndex != -1) {
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                            } else {
                                selectedDifficultyLevelIndex = 0;
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                            }
                        }
                    }
                } else if (currentlySelectedLorePanelZoomable == setsModsButton) {
                    if (axisLeft) {
                        UnHoverCharacterLorePanelButton(setsModsButton);
                        GoToCharacterSelection();
                        previewLorePanelItemWasPlayButton = true;
                    } else if (axisRight) {
                        UnHoverCharacterLorePanelButton(setsModsButton);
                        HoverCharacterLorePanelButton(playButtonZoomable);
                    } else if (axisUp) {
                        UpdateDifficultyLevelZoomableInstancesList();
                        if (difficultyLevelZoomableInstancesList.Count > 0) {
                            UnHoverCharacterLorePanelButton(setsModsButton);
                            UnHoverCharacterLorePanelButton(playButtonZoomable);

                            if (previewDifficultyLevelsIndex != -1) {
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                            } else {
                                selectedDifficultyLevelIndex = 0;
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                            }
                        }
                    }
                } else if (currentlySelectedLorePanelZoomable == playButtonZoomable) {
                    if (axisLeft) {
                        if (setsModsButton.gameObject.activeSelf) {
                            UnHoverCharacterLorePanelButton(playButtonZoomable);
                            HoverCharacterLorePanelButton(setsModsButton);
                        } else {
                            GoToCharacterSelection();
                            previewLorePanelItemWasPlayButton = true;
                        }
                    } else if (axisRight) {
                        UnHoverCharacterLorePanelButton(playButtonZoomable);
                        HoverCharacterLorePanelButton(runCustomizationButton);
                    } else if (axisUp) {
                        GoToDifficulties();
                    }
                } else if (currentlySelectedLorePanelZoomable != null) {
                    if (axisLeft || axisRight) {
                        UpdateDifficultyLevelZoomableInstancesList();

                        if (axisRight) {
                            selectedDifficultyLevelIndex++;
                            // Right stops at the last visible entry. For example, with three
                            // visible entries, index 2 stays 2.
                            selectedDifficultyLevelIndex = Mathf.Min(selectedDifficultyLevelIndex, difficultyLevelZoomableInstancesList.Count - 1);
                            UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                            HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                        } else {
                            // Left from the first entry goes back to the remembered character and
                            // marks the last panel item as not play, so pressing right later
                            // returns to the difficulties.
                            if (selectedDifficultyLevelIndex == 0) {
                                UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                                HoverCharacterSelectButton(previewSelectedCharacterButtonIndex);
                                previewLorePanelItemWasPlayButton = false;
                            } else {
                                selectedDifficultyLevelIndex--;
                                selectedDifficultyLevelIndex = Mathf.Max(selectedDifficultyLevelIndex, 0);
                                UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                                HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                            }
                        }

                        return;
                    } else if (axisDown) {
                        previewDifficultyLevelsIndex = selectedDifficultyLevelIndex;
                        UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                        HoverCharacterLorePanelButton(playButtonZoomable);
                        return;
                    }
                }
            }

            // A lit character is confirmed. Play, sets-mods and run customization are clicked
            // through ClickItem, with run customization skipped while its Button is inactive or
            // disabled. Difficulty entries go to ClickCharacterLorePanelButton. Cancel or Start
            // clears every highlight and leaves the screen.
            if (select && selectedCharacterButtonIndex >= 0) {
                ClickCharacterSelectButton(selectedCharacterButtonIndex);
            } else if (select && currentlySelectedLorePanelZoomable != null) {
                if (IsSelectingLorePanelZoomable()) {
                    if (currentlySelectedLorePanelZoomable == runCustomizationButton) {
                        Button runCustomizationButtonButton = currentlySelectedLorePanelZoomable.GetComponent<Button>();

                        if (runCustomizationButtonButton != null && !runCustomizationButtonButton.isActiveAndEnabled) {
                            return;
                        }
                    }

                    currentlySelectedLorePanelZoomable.OnMouseExit();
                    ClickItem(currentlySelectedLorePanelZoomable.gameObject);
                    inputManager.FadeHighlight(null);
                } else {
                    ClickCharacterLorePanelButton(currentlySelectedLorePanelZoomable);
                }
            } else if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp()) {
                if (setsModsButton.gameObject.activeSelf) {
                    UnHoverCharacterLorePanelButton(setsModsButton);
                }

                UnHoverCharacterLorePanelButton(runCustomizationButton);

                if (selectedCharacterButtonIndex != -1) {
                    UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                    previewSelectedCharacterButtonIndex = -1;
                    selectedCharacterButtonIndex = -1;
                }

                ClickCharacterSelectBackButton();
            }
        }

        /// <summary>
        /// The three lore-panel items that are not difficulty entries.
        /// </summary>
        bool IsSelectingLorePanelZoomable() {
            return (currentlySelectedLorePanelZoomable == playButtonZoomable) || (currentlySelectedLorePanelZoomable == setsModsButton) || (currentlySelectedLorePanelZoomable == runCustomizationButton);
        }

        /// <summary>
        /// Does nothing when no difficulty entry is visible, so focus stays on play.
        /// </summary>
        void GoToDifficulties() {
            UpdateDifficultyLevelZoomableInstancesList();

            if (difficultyLevelZoomableInstancesList.Count > 0) {
                UnHoverCharacterLorePanelButton(playButtonZoomable);

                if (previewDifficultyLevelsIndex != -1) {
                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[previewDifficultyLevelsIndex]);
                } else {
                    selectedDifficultyLevelIndex = 0;
                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList.First());
                }
            }
        }

        /// <summary>
        /// Restores the remembered character. If none is remembered (-1), the hover call returns
        /// early and selectedCharacterButtonIndex becomes -1.
        /// </summary>
        void GoToCharacterSelection()
        {
            UnHoverCharacterLorePanelButton(playButtonZoomable);
            HoverCharacterSelectButton(previewSelectedCharacterButtonIndex);
            selectedCharacterButtonIndex = previewSelectedCharacterButtonIndex;
        }

        /// <summary>
        /// Negative indices are ignored. When the choose button is inactive, the locked slot at the
        /// same index gets the hover. The index then becomes the lit character, and lore focus is
        /// cleared.
        /// </summary>
        void HoverCharacterSelectButton(int index) {
            if (index < 0) return;

            GameObject targetCharacter = chooseCharacterButtons[index];

            if (!targetCharacter.activeInHierarchy) {
                targetCharacter = lockedCharacterSlots[index];
            }

            targetCharacter.GetComponent<MouseOverButtons>().OnMouseOver();

            selectedCharacterButtonIndex = index;
            currentlySelectedLorePanelZoomable = null;
        }

        void UnHoverCharacterSelectButton(int index, bool onlyTooltip = false) {
            if (index < 0) return;

            GameObject targetCharacter = chooseCharacterButtons[index];

            if (!targetCharacter.activeInHierarchy) {
                targetCharacter = lockedCharacterSlots[index];
            }

            // The tooltip-only exit is used after confirming a different character, which keeps
            // the button's other hover state.
            if (onlyTooltip) {
                targetCharacter.GetComponent<MouseOverButtons>().OnMouseExitOnlyTooltip();
            } else {
                targetCharacter.GetComponent<MouseOverButtons>().OnMouseExit();
            }
        }

        /// <summary>
        /// Does nothing when ClickItem reports that the click did not happen. For example, with the
        /// preview at -1, clicking index 2 hides only its tooltip and sets the preview to 2.
        /// Clicking index 2 again finds the two equal, moves focus to play, and clears the lit
        /// index.
        /// </summary>
        void ClickCharacterSelectButton(int index) {
            if (index < 0) return;

            if (ClickItem(chooseCharacterButtons[index])) {
                // The first confirmation pauses Update until the lore panel's opening animation
                // ends.
                if (isSelectingCharacterFirstTime) {
                    isSelectingCharacterFirstTime = false;
                    isLorePanelAnimationEnded = false;
                }

                if (previewSelectedCharacterButtonIndex == selectedCharacterButtonIndex) {
                    UnHoverCharacterSelectButton(index);
                    HoverCharacterLorePanelButton(playButtonZoomable);
                    previewSelectedCharacterButtonIndex = selectedCharacterButtonIndex;
                    selectedCharacterButtonIndex = -1;
                } else {
                    UnHoverCharacterSelectButton(index, true);
                    previewSelectedCharacterButtonIndex = selectedCharacterButtonIndex;
                }

                inputManager.FadeHighlight(null);
                isCharacterLorePanelActive = true;
                // Stays false until OnOpeningLorePanelAnimationEnded, which lets GoToActivity wait
                // for the panel.
                finishedCharSelectAnimation = false;
            }
        }

        /// <summary>
        /// Input is disabled before the back click, which is deferred by one frame. The lore back
        /// button is used when the lore panel is open, otherwise the character-select one.
        /// </summary>
        void ClickCharacterSelectBackButton() {
            enabled = false;
            isCharacterSelectActive = false;

            if (isCharacterLorePanelActive) {
                UnHoverCharacterLorePanelButton(currentlySelectedLorePanelZoomable);

                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    backButtonLoreMain.onClick.Invoke();
                }, false);
            } else {
                UnHoverCharacterSelectButton(selectedCharacterButtonIndex);

                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    backButtonCharMain.onClick.Invoke();
                }, false);
            }
        }

        /// <summary>
        /// Unlike ClickCharacterSelectBackButton, this clicks at once and leaves the component
        /// enabled.
        /// </summary>
        void GoBackCharacterSelect() {
            isCharacterSelectActive = false;
            backButtonCharMain.onClick.Invoke();
        }

        /// <summary>
        /// Records the item as the lore-panel focus before moving the shared selection to it. Null
        /// is ignored.
        /// </summary>
        void HoverCharacterLorePanelButton(ZoomableInstance button) {
            if (button == null) return;

            currentlySelectedLorePanelZoomable = button;
            ChangeSelectedItem(button.gameObject);
        }

        void UnHoverCharacterLorePanelButton(ZoomableInstance button) {
            if (button == null) return;
            button.OnMouseExit();
        }

        /// <summary>
        /// Invokes the item's Button. For anything other than play, it then rebuilds the visible
        /// difficulty list and refocuses, because the click may have shown or hidden entries. If
        /// the clicked arrow has hidden itself, focus moves to its group's background entry.
        /// </summary>
        void ClickCharacterLorePanelButton(ZoomableInstance button) {
            if (button == null) return;

            Button targetButton = button.gameObject.GetComponent<Button>();

            if (targetButton != null) {
                targetButton.onClick.Invoke();

                if (button != playButtonZoomable) {
                    UnHoverCharacterLorePanelButton(button);

                    UpdateDifficultyLevelZoomableInstancesList();

                    if (!button.gameObject.activeInHierarchy) {
                        if (anomalyLevelArrows.Contains(button)) {
                            selectedDifficultyLevelIndex = difficultyLevelZoomableInstancesList.IndexOf(anomalyLevelBackground);
                        } else if(astreaLevelArrows.Contains(button)) {
                            selectedDifficultyLevelIndex = difficultyLevelZoomableInstancesList.IndexOf(astreaLevelBackground);
                        }
                        
                    } else {
                        selectedDifficultyLevelIndex = difficultyLevelZoomableInstancesList.IndexOf(button);
                    }

                    HoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                }
            }
        }

        /// <summary>
        /// Keeps the inspector order, filtered by activeInHierarchy, so list indices shift whenever
        /// an entry's visibility changes.
        /// </summary>
        void UpdateDifficultyLevelZoomableInstancesList() {
            difficultyLevelZoomableInstancesList.Clear();
            for (var i = 0; i < difficultyLevelZoomableInstances.Length; i++) {
                if (difficultyLevelZoomableInstances[i].gameObject.activeInHierarchy) {
                    difficultyLevelZoomableInstancesList.Add(difficultyLevelZoomableInstances[i]);
                }
            }
        }

        /// <summary>
        /// Exit followed by Over reapplies the hover look to the current zoomable after a panel
        /// closes.
        /// </summary>
        void HighlightCurrentZoomable() {
            if (currentZoomableInstance != null) {
                currentZoomableInstance.OnMouseExit();
                currentZoomableInstance.OnMouseOver();
            }
        }

        /// <summary>
        /// These open and close callbacks set the flags behind isTitleMenuActive and IsInAnyPanel.
        /// The close callbacks also reapply the highlight that the panel covered.
        /// </summary>
        public void OnCloseGameStats() {
            isStatsMenuActive = false;

            HighlightCurrentZoomable();
        }

        public void OnGameStatsButtonPressed() {
            isStatsMenuActive = true;
        }

        public void OnCompendiumBackButtonPressed() {
            isCompendiumMenuActive = false;

            HighlightCurrentZoomable();
        }

        public void OnCompendiumButtonPressed() {
            isCompendiumMenuActive = true;
        }

        /// <summary>
        /// Blocks Esc until OnOpeningLorePanelAnimationEnded.
        /// </summary>
        public void OnInitializeCharacterLorePanel() {
            isLorePanelAnimationEndedCanGoBackWithEsc = false;
        }

        /// <summary>
        /// Defaults to the first character when none is lit and highlights it only for joystick
        /// users. It leaves re-enabling to GoToActivity while a launch is pending, and sets the
        /// flag that GoToActivity waits on.
        /// </summary>
        public void OnOpeningCharacterSelectScreenAnimationEnded() {
            if (selectedCharacterButtonIndex == -1) {
                selectedCharacterButtonIndex = 0;
            }

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
                HoverCharacterSelectButton(selectedCharacterButtonIndex);
            }

            currentlySelectedLorePanelZoomable = null;
            isCharacterSelectActive = true;
            isCharacterLorePanelActive = false;

            if (!ReferenceSingleton<AssetsReference>.Instance.GameController.launchingActivity) {
                enabled = true;
            }

            finishedCharSelectAnimation = true;
        }

        /// <summary>
        /// Clears the hover and the mode flags, and re-arms the first-selection pause for the next
        /// visit.
        /// </summary>
        public void OnClosingCharacterSelectScreenAnimationEnded() {
            UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
            isCharacterSelectActive = false;
            isCharacterLorePanelActive = false;

            isSelectingCharacterFirstTime = true;

            if (!ReferenceSingleton<AssetsReference>.Instance.GameController.launchingActivity) {
                enabled = true;
            }

            finishedCharSelectAnimation = false;
        }

        /// <summary>
        /// Ends the pause set by the first character click and allows Esc again. For joystick
        /// users, an Exit followed by Over refreshes the lit character, which is a no-op when the
        /// index is -1.
        /// </summary>
        public void OnOpeningLorePanelAnimationEnded() {
            Debug.Log("[KF Activity] OnOpeningLorePanelAnimationEnded 2222");

            isCharacterSelectActive = true;
            isCharacterLorePanelActive = true;
            isLorePanelAnimationEnded = true;
            isLorePanelAnimationEndedCanGoBackWithEsc = true;

            if (!ReferenceSingleton<AssetsReference>.Instance.GameController.launchingActivity) {
                enabled = true;
            }

            if (inputManager.IsJoystickBeingUsed) {
                UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                HoverCharacterSelectButton(selectedCharacterButtonIndex);
            }

            finishedCharSelectAnimation = true;
        }

        /// <summary>
        /// Clears the flag that GoToActivity's second wait watches after it presses the lore back
        /// button.
        /// </summary>
        public void OnClosingLorePanelAnimationEnded()
        {
            Debug.Log("[KF Activity] OnClosingLorePanelAnimationEnded 2222");
            finishedCharSelectAnimation = false;
        }

        public void OnEnterSettingsButtonPressed() {
            isSettingsMenuActive = true;
        }

        public void OnExitSettingsButtonPressed() {
            isSettingsMenuActive = false;

            HighlightCurrentZoomable();
        }

        public void OnInitializeCredits() {
            isOnCredits = true;
        }

        public void OnCreditsBackButtonPressed() {
            isOnCredits = false;
        }

        public void OnCreditsScrollingEnded() {
            OnCreditsBackButtonPressed();
        }

        /// <summary>
        /// A true value clears every gamepad highlight, on the title menu or on character select. A
        /// false value restores the hover on the remembered title item, the lit character, or the
        /// current zoomable. Nothing changes while a panel is open.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value) {
            if (IsInAnyPanel()) return;

            if (!isCharacterSelectActive) {
                // Both logo rows are unhighlighted and reset to index 0, so the next gamepad entry
                // starts from the first logo.
                UnHoverSelectedStudio();
                currentIndexStudio = 0;
                UnHoverSelectedSocial();
                currentIndexSocial = 0;

                if (value) {
                    UnHoverItem(currentMenuItem);

                    if (modSettingsButtonZoomableInstance != null && modSettingsButtonZoomableInstance.gameObject.activeSelf) {
                        modSettingsButtonZoomableInstance.OnMouseExit();
                    }

                    if (patchNotesSettingsButtonZoomableInstance != null && patchNotesSettingsButtonZoomableInstance.gameObject.activeSelf) {
                        patchNotesSettingsButtonZoomableInstance.OnMouseExit();
                    }

                    ReferenceSingleton<InputManager>.Instance.FadeHighlight(null);
                } else {
                    HoverItem(currentMenuItem);
                }
            } else {
                if (value) {
                    UnHoverCharacterSelectButton(selectedCharacterButtonIndex);
                    ReferenceSingleton<InputManager>.Instance.FadeHighlight(null);

                    if (selectedDifficultyLevelIndex >= 0 && selectedDifficultyLevelIndex < difficultyLevelZoomableInstancesList.Count) {
                        UnHoverCharacterLorePanelButton(difficultyLevelZoomableInstancesList[selectedDifficultyLevelIndex]);
                    }

                    if (setsModsButton.gameObject.activeSelf) {
                        setsModsButton.OnMouseExit();
                    }

                    runCustomizationButton.OnMouseExit();
                    playButtonZoomable.OnMouseExit();
                } else {
                    if (selectedCharacterButtonIndex != -1) {
                        HoverCharacterSelectButton(selectedCharacterButtonIndex);
                    } else {
                        HighlightCurrentZoomable();
                    }
                }
            }
        }

        public void OnEnterNewGamePanel() {
            isOnNewGamePanel = true;
        }

        /// <summary>
        /// The flag clears five frames later, so Update keeps ignoring input until the panel's
        /// closing press has passed. For joystick users, play is highlighted again.
        /// </summary>
        public void OnExitNewGamePanel() {
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 5, () => isOnNewGamePanel = false, false);

            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;

            playButtonZoomable.OnMouseOver();
        }

        public void OnEnterPatchNotes() {
            isOnPatchNotesCanvas = true;
        }

        /// <summary>
        /// Same deferred clear as the new-game panel. Joystick users get the patch-notes button
        /// highlighted again.
        /// </summary>
        public void OnExitPatchNotes() {
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 5, () => isOnPatchNotesCanvas = false, false);

            if (!inputManager.IsJoystickBeingUsed) return;

            HoverItem(patchNotesSettingsButtonZoomableInstance.gameObject);
        }

        public void OnTurnContinueGameButtonOn()
        {
        }

        public void OnEnterModCanvas() {
            isOnModCanvas = true;
        }

        /// <summary>
        /// Cleared one frame later. Joystick users get the mod button highlighted again.
        /// </summary>
        public void OnExitModCanvas() {
            InvokeAlternatives.InvokeAfterFrame(this, () => isOnModCanvas = false, false);

            if (!inputManager.IsJoystickBeingUsed) return;

            HoverItem(modSettingsButtonZoomableInstance.gameObject);
        }

        /// <summary>
        /// Only for mouse and keyboard users, and only when no panel is open and the lore animation
        /// allows it. It backs out one level, the lore panel before character select, one frame
        /// later.
        /// </summary>
        public void OnEscapePress() {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            if (IsInAnyPanel()) return;
            if (!isLorePanelAnimationEndedCanGoBackWithEsc) return;
            
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                if (isCharacterLorePanelActive) {
                    isCharacterLorePanelActive = false;
                    isCharacterSelectActive = false;
                    backButtonLoreMain.onClick.Invoke();
                } else if (isCharacterSelectActive) {
                    isCharacterLorePanelActive = false;
                    isCharacterSelectActive = false;
                    backButtonCharMain.onClick.Invoke();
                }
            }, false);
        }

        public void OnShowSetsModsCanvas() {
            isOnSetsModsCanvas = true;
        }

        /// <summary>
        /// Cleared one frame later. Focus returns to the sets-mods button for joystick users.
        /// </summary>
        public void OnHideSetsModsCanvas() {
            InvokeAlternatives.InvokeAfterFrame(this, () => isOnSetsModsCanvas = false, false);

            if (!inputManager.IsJoystickBeingUsed) return;

            HoverCharacterLorePanelButton(setsModsButton);
        }

        /// <summary>
        /// Once active, the sets-mods button sits between the character grid and play in lore-panel
        /// navigation.
        /// </summary>
        public void OnEnableSetsModsButton() {
            setsModsButton.gameObject.SetActive(true);
        }

        public void OnShowDailyRunCanvas() {
            isOnDailyRunCanvas = true;
        }

        /// <summary>
        /// Cleared one frame later, and the current zoomable is highlighted again for all input
        /// types.
        /// </summary>
        public void OnHideDailyRunCanvas() {
            InvokeAlternatives.InvokeAfterFrame(this, () => isOnDailyRunCanvas = false, false);

            HighlightCurrentZoomable();
        }

        public void OnShowRunCustomizationCanvas() {
            isOnRunCustomization = true;
        }

        /// <summary>
        /// Cleared one frame later. Focus returns to the run customization button for joystick
        /// users.
        /// </summary>
        public void OnHideRunCustomizationCanvas() {
            InvokeAlternatives.InvokeAfterFrame(this, () => isOnRunCustomization = false, false);

            if (!inputManager.IsJoystickBeingUsed) return;

            HoverCharacterLorePanelButton(runCustomizationButton);
        }
    }
}
