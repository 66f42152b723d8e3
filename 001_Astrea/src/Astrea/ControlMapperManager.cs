/*
 * Drives a Rewired ControlMapper screen with two views, keyboard-or-joystick and mouse, chosen by
 * CategoryEnum. Initialize waits for the localization table and opens the mapper. It then collects
 * the grid's ZoomableInstance buttons into one list per row for each view, subscribes to
 * controller connections once, and records whether select and the four move directions have
 * keyboard bindings. RefreshControlMapper waits for that first initialization, selects the
 * matching keyboard category map, shows or hides the second keyboard field and the joystick
 * column, redraws binding glyphs and points CurrentControlsButtonListList at that view's rows.
 * Save and Load go through Rewired's userDataStore, and Save re-runs initialization when the
 * stored language differs from the current one.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ControlMapperManager : MonoBehaviour
    {
        /// <summary>
        /// Each value, cast to int, is both the index into the player's keyboard map list in
        /// HasAnyKeyInputAssignedOnAction and the map category id passed to GetMap in
        /// UpdateAllIconButtons; the refresh methods pass the same numbers to
        /// SetCurrentKeyboardCategoryMap.
        /// </summary>
        public enum CategoryEnum
        {
            KeyboardOrJoystick = 0,
            Mouse = 1,
        }

        [Header("Components")]
        [SerializeField] private ControlMapper controlMapper;
        [SerializeField] private Transform mapCategoriesGroupTransform;
        [SerializeField] private Scrollbar scrollbar;
        [SerializeField] private Transform inputGridInnerGroupControlMapperManagerTransform;
        [SerializeField] private Transform headersGroupTransform;
        [Header("Buttons")]
        [SerializeField] private Button restoreDefaultsButtonControlMapperManager;
        [Header("Glyphs")]
        [SerializeField] private JoystickGlyphs joystickGlyphs;
        [SerializeField] private KeyboardGlyphs keyboardGlyphs;

        /// <summary>
        /// The action ids are matched against ActionElementMap.actionId; the descriptive names pick
        /// one direction of the horizontal or vertical action, because
        /// HasAnyKeyInputAssignedOnAction also compares actionDescriptiveName when a name is given.
        /// </summary>
        protected const int ACTION_HORIZONTAL_ID = 0;
        protected const int ACTION_VERTICAL_ID = 1;
        protected const int ACTION_SELECT_ID = 2;
        protected const string MOVE_UP_DESCRIPTIVE_NAME = "MoveUp";
        protected const string MOVE_DOWN_DESCRIPTIVE_NAME = "MoveDown";
        protected const string MOVE_LEFT_DESCRIPTIVE_NAME = "MoveLeft";
        protected const string MOVE_RIGHT_DESCRIPTIVE_NAME = "MoveRight";

        private ButtonInfo buttonInfoMouse;
        private ButtonInfo buttonInfoKeyboardOrJoystick;
        /// <summary>
        /// Built by GetGridButtons with one inner list per row of the keyboard column, and
        /// recreated on every InitializeRoutine run.
        /// </summary>
        private List<List<ZoomableInstance>> controllerOrKeyboardControlsButtonListList;
        private List<List<ZoomableInstance>> mouseControlsButtonListList;
        /// <summary>
        /// Points at one of the two lists above once a refresh finishes and is null before the
        /// first; since InitializeRoutine creates new lists, after a Reset it keeps referring to
        /// the earlier list until the next refresh.
        /// </summary>
        private List<List<ZoomableInstance>> currentControlsButtonListList;
        private Transform keyboardColumnTransform;
        private Transform joystickColumnTransform;
        /// <summary>
        /// Set once the first initialization has run; RefreshControlMapperRoutine waits on it, and
        /// Reset clears it so the player id and event subscription are applied again.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Both scales are set in Awake and applied to field images by ConfigureMapRoutine; the
        /// joystick scale is used only when a joystick glyph sprite is found.
        /// </summary>
        private Vector3 defaultSizeScale;
        private Vector3 buttonJoystickScale;
        /// <summary>
        /// Kept so RefreshControlMapper can stop a refresh that is still waiting before starting a
        /// new one.
        /// </summary>
        private Coroutine refreshControllerCoroutine;
        private bool hasAnyKeyAssignedOnSelectAction;
        private bool hasAnyKeyAssignedOnUpAction;
        private bool hasAnyKeyAssignedOnDownAction;
        private bool hasAnyKeyAssignedOnLeftAction;
        private bool hasAnyKeyAssignedOnRightAction;
        /// <summary>
        /// Starts as KeyboardOrJoystick (0) and changes only when a refresh gets past its wait.
        /// </summary>
        private CategoryEnum currentCategory;

        public Scrollbar Scrollbar => scrollbar;
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public List<List<ZoomableInstance>> CurrentControlsButtonListList => currentControlsButtonListList;

        public bool HasAnyKeyAssignedOnSelectAction => hasAnyKeyAssignedOnSelectAction;
        public bool HasAnyKeyAssignedOnUpAction => hasAnyKeyAssignedOnUpAction;
        public bool HasAnyKeyAssignedOnDownAction => hasAnyKeyAssignedOnDownAction;
        public bool HasAnyKeyAssignedOnLeftAction => hasAnyKeyAssignedOnLeftAction;
        public bool HasAnyKeyAssignedOnRightAction => hasAnyKeyAssignedOnRightAction;

        private void Awake()
        {
            defaultSizeScale = new Vector3(0.7f, 0.7f, 0.7f);
            buttonJoystickScale = new Vector3(0.6f, 0.6f, 0.6f);
        }

        /// <summary>
        /// The routine runs on the shared CoroutineHandler rather than on this component.
        /// </summary>
        public void Initialize()
        {
            ReferenceSingleton<CoroutineHandler>.Instance.Run(InitializeRoutine());
        }

        private IEnumerator InitializeRoutine()
        {
            // A call made before the localization table is loaded only takes effect once it is.
            yield return new WaitUntil(() => ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded);
            // The mapper is opened before the grid transforms are read, and the lists are rebuilt
            // so rows from an earlier run are dropped.
            controlMapper.Open();
            controllerOrKeyboardControlsButtonListList = new List<List<ZoomableInstance>>();
            mouseControlsButtonListList = new List<List<ZoomableInstance>>();
            GetHiddenCategoryButtons();
            GetGridButtons();
            // Any earlier controller-connected subscription is removed first, so a later Reset
            // does not subscribe the handler twice.
            if (initialized == false)
            {
                // Every Rewired lookup in this class reads Players[0], matching the player id set
                // here.
                controlMapper.SetCurrentPlayerId(0);
                initialized = true;
                ReInput.ControllerConnectedEvent -= OnJoystickConnected;
                ReInput.ControllerConnectedEvent += OnJoystickConnected;
            }
            // The restore-defaults button stays hidden until SetDefaultsButtonParent shows it.
            restoreDefaultsButtonControlMapperManager.gameObject.SetActive(false);
            VerifyDefaultKeys();
            ResetScrollBar();
        }

        /// <summary>
        /// ReInput.ControllerConnectedEvent is static, so the handler has to be removed here or it
        /// would keep firing for a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            ReInput.ControllerConnectedEvent -= OnJoystickConnected;
        }

        /// <summary>
        /// A newly connected controller re-runs the refresh for the view already shown, so the
        /// joystick glyphs are redrawn.
        /// </summary>
        private void OnJoystickConnected(ControllerStatusChangedEventArgs args)
        {
            RefreshControlMapper(currentCategory);
        }

        /// <summary>
        /// Clearing initialized makes the rerun apply the player id and subscription again, and any
        /// refresh requested meanwhile waits until it completes. Unity also calls a method with
        /// this name in the editor when the component is reset or added.
        /// </summary>
        private void Reset()
        {
            initialized = false;
            controlMapper.Reset();
            Initialize();
        }

        /// <summary>
        /// Joystick navigation of this screen is set up by InputManager, which receives this
        /// manager, the platform settings menu and the two leave callbacks unchanged.
        /// </summary>
        public void InitializeJoystick(SettingsMenuPlatformSpecific settingsMenuPlatformSpecific, System.Action OnLeaveUpAction, System.Action OnLeaveDownAction)
        {
            inputManager.InitializeControlMapperManagerJoystickInput(this, settingsMenuPlatformSpecific, OnLeaveUpAction, OnLeaveDownAction);
        }

        /// <summary>
        /// Does nothing while the object is inactive in the hierarchy; otherwise, one frame later,
        /// sets the handle size to 0 and the value to 1, so the change lands after the column
        /// show/hide done earlier in the same refresh.
        /// </summary>
        public void ResetScrollBar()
        {
            if (!gameObject.activeInHierarchy) { return; }

            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                scrollbar.size = 0;
                scrollbar.value = 1;
            });
        }

        /// <summary>
        /// Reads only player 0's keyboard maps for controller 0, taking the map at the list index
        /// equal to currentCategory. An empty name accepts any element map with the action id.
        /// Example: with ACTION_VERTICAL_ID and "MoveUp", a map whose only action 1 binding is
        /// named "MoveDown" returns false, while one named "MoveUp" returns true.
        /// </summary>
        public bool HasAnyKeyInputAssignedOnAction(int actionID, string actionDescriptiveName = "")
        {
            ControllerMap controllerMap = ReInput.players.Players[0].controllers.maps.GetMaps(ControllerType.Keyboard, 0)[(int)currentCategory];
            foreach (ActionElementMap actionElementMap in controllerMap.GetElementMaps())
            {
                if (actionElementMap.actionId == actionID)
                {
                    if (actionDescriptiveName == "" || actionElementMap.actionDescriptiveName == actionDescriptiveName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The flags describe the current view's keyboard map; they are recomputed at
        /// initialization and when the window closes.
        /// </summary>
        public void VerifyDefaultKeys()
        {
            hasAnyKeyAssignedOnSelectAction = HasAnyKeyInputAssignedOnAction(ACTION_SELECT_ID);
            hasAnyKeyAssignedOnUpAction = HasAnyKeyInputAssignedOnAction(ACTION_VERTICAL_ID, MOVE_UP_DESCRIPTIVE_NAME);
            hasAnyKeyAssignedOnDownAction = HasAnyKeyInputAssignedOnAction(ACTION_VERTICAL_ID, MOVE_DOWN_DESCRIPTIVE_NAME);
            hasAnyKeyAssignedOnRightAction = HasAnyKeyInputAssignedOnAction(ACTION_HORIZONTAL_ID, MOVE_RIGHT_DESCRIPTIVE_NAME);
            hasAnyKeyAssignedOnLeftAction = HasAnyKeyInputAssignedOnAction(ACTION_HORIZONTAL_ID, MOVE_LEFT_DESCRIPTIVE_NAME);
        }

        /// <summary>
        /// Takes the first two ButtonInfo components in hierarchy order, inactive ones included:
        /// the first serves the mouse view and the second keyboard-or-joystick, and their intData
        /// goes to OnMapCategorySelected. With fewer than two it only logs, leaving both fields
        /// unchanged.
        /// </summary>
        public void GetHiddenCategoryButtons()
        {
            ButtonInfo[] buttonInfos = mapCategoriesGroupTransform.GetComponentsInChildren<ButtonInfo>(true);
            if (buttonInfos.Length >= 2)
            {
                buttonInfoMouse = buttonInfos[0];
                buttonInfoKeyboardOrJoystick = buttonInfos[1];
            }
            else
            {
                Debug.Log("Control Mapper buttonInfos length is less then 2.");
            }
        }

        /// <summary>
        /// Child 1 of the grid is the keyboard column and child 2, if present, the joystick column;
        /// child 0 is not read. Each inactive keyboard row goes to the keyboard-or-joystick list
        /// with its joystick row appended, while each active row goes to the mouse list without
        /// one; the index i links a keyboard row to the joystick row at the same index.
        /// </summary>
        private void GetGridButtons()
        {
            controllerOrKeyboardControlsButtonListList.Clear();
            mouseControlsButtonListList.Clear();
            if (inputGridInnerGroupControlMapperManagerTransform.childCount >= 2)
            {
                keyboardColumnTransform = inputGridInnerGroupControlMapperManagerTransform.GetChild(1);
                if (inputGridInnerGroupControlMapperManagerTransform.childCount > 2)
                {
                    joystickColumnTransform = inputGridInnerGroupControlMapperManagerTransform.GetChild(2);
                }
                int childCount = keyboardColumnTransform.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    Transform child = keyboardColumnTransform.GetChild(i);

                    if (!child.gameObject.activeSelf)
                    {
                        AddControlsButtonListList(controllerOrKeyboardControlsButtonListList, child, i);
                    }
                    else
                    {
                        AddControlsButtonListList(mouseControlsButtonListList, child, i, true);
                    }
                }
            }
            else
            {
                Debug.Log("Control Mapper inputGridInnerGroupControlMapperManagerTransform length is less then 3.");
            }
        }

        /// <summary>
        /// Adds one inner list: the ZoomableInstance of every child field's Button, then, unless
        /// ignoreJoystick is set or there is no joystick column, the fields of the joystick row at
        /// index i, but only while that joystick row itself is inactive.
        /// </summary>
        private void AddControlsButtonListList(List<List<ZoomableInstance>> controlsButtonListList, Transform keyboardFieldsChild, int i, bool ignoreJoystick = false)
        {
            List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();
            int fieldsKeyboardChildCount = keyboardFieldsChild.childCount;
            for (int k = 0; k < fieldsKeyboardChildCount; k++)
            {
                Button button = keyboardFieldsChild.GetChild(k).GetComponent<Button>();
                zoomableInstances.Add(button.GetComponent<ZoomableInstance>());
            }

            if (ignoreJoystick == false && inputGridInnerGroupControlMapperManagerTransform.childCount > 2)
            {
                Transform joystickFields = joystickColumnTransform.GetChild(i);
                int fieldsJoystickChildCount = joystickFields.childCount;
                for (int k = 0; k < fieldsJoystickChildCount; k++)
                {
                    Button button = joystickFields.GetChild(k).GetComponent<Button>();

                    if (!joystickFields.gameObject.activeSelf)
                    {
                        zoomableInstances.Add(button.GetComponent<ZoomableInstance>());
                    }
                }
            }

            controlsButtonListList.Add(zoomableInstances);
        }

        /// <summary>
        /// Only the latest request takes effect: stopping a refresh still waiting on initialization
        /// means two calls made before setup finishes apply only the second category.
        /// </summary>
        public void RefreshControlMapper(CategoryEnum categoryEnum)
        {
            if (refreshControllerCoroutine != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(refreshControllerCoroutine);
                refreshControllerCoroutine = null;
            }
            refreshControllerCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(RefreshControlMapperRoutine(categoryEnum));
        }

        /// <summary>
        /// currentCategory changes only after the wait, so HasAnyKeyInputAssignedOnAction keeps
        /// reading the previous view until initialization completes.
        /// </summary>
        private IEnumerator RefreshControlMapperRoutine(CategoryEnum categoryEnum)
        {
            yield return new WaitUntil(() => initialized);
            currentCategory = categoryEnum;
            switch (categoryEnum)
            {
                case CategoryEnum.KeyboardOrJoystick:
                    RefreshToKeyboardOrJoystick();
                    currentControlsButtonListList = controllerOrKeyboardControlsButtonListList;
                    break;

                case CategoryEnum.Mouse:
                    RefreshToMouse();
                    currentControlsButtonListList = mouseControlsButtonListList;
                    break;
            }
        }

        /// <summary>
        /// Selects keyboard map 1 and the mouse category, hides each row's second keyboard field
        /// and the joystick column with its header, then redraws keyboard glyphs only; hiding first
        /// means ConfigureMapRoutine skips the hidden fields.
        /// </summary>
        private void RefreshToMouse()
        {
            controlMapper.SetCurrentKeyboardCategoryMap(1);
            controlMapper.OnMapCategorySelected(buttonInfoMouse.intData, true);
            HideSecondKeyboardColumn();
            HideJoystickColumn();
            UpdateAllIconButtons(CategoryEnum.Mouse, true);
            ResetScrollBar();
        }

        /// <summary>
        /// Mirror of RefreshToMouse with keyboard map 0: shows the second keyboard fields and the
        /// joystick column before redrawing both keyboard and joystick glyphs.
        /// </summary>
        private void RefreshToKeyboardOrJoystick()
        {
            controlMapper.SetCurrentKeyboardCategoryMap(0);
            controlMapper.OnMapCategorySelected(buttonInfoKeyboardOrJoystick.intData, true);
            ShowSecondKeyboardColumn();
            ShowJoystickColumn();
            UpdateAllIconButtons(CategoryEnum.KeyboardOrJoystick);
            ResetScrollBar();
        }

        /// <summary>
        /// Child 1 of each row is its second field, so every keyboard row needs at least two
        /// children.
        /// </summary>
        public void ShowSecondKeyboardColumn()
        {
            int childCount = keyboardColumnTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                keyboardColumnTransform.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
        }

        public void HideSecondKeyboardColumn()
        {
            int childCount = keyboardColumnTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                keyboardColumnTransform.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Header child 2 belongs to the joystick column and is toggled together with it.
        /// </summary>
        public void ShowJoystickColumn()
        {
            headersGroupTransform.GetChild(2).gameObject.SetActive(true);
            joystickColumnTransform.gameObject.SetActive(true);
        }

        public void HideJoystickColumn()
        {
            headersGroupTransform.GetChild(2).gameObject.SetActive(false);
            joystickColumnTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only active fields are collected, since GetComponentsInChildren is called without
        /// includeInactive. Each field looks up its binding by the id it carries. A keyboard
        /// binding gets its glyph at the default scale; a joystick binding re-enables the button
        /// and gets the smaller joystick scale only when a glyph sprite exists. An unbound field
        /// shows the default sprite with empty text at the default scale and, for joystick fields,
        /// is not re-enabled here.
        /// </summary>
        private void ConfigureMapRoutine(ControllerMap controllerMap, bool isKeyboard)
        {
            if (controllerMap == null)
            {
                Debug.Log("ConfigureMapRoutine controllerMap is null");
                return;
            }
            InputGridFieldButtonControlMapperManager[] children;
            if (isKeyboard)
            {
                children = keyboardColumnTransform.GetComponentsInChildren<InputGridFieldButtonControlMapperManager>();
            }
            else
            {
                children = joystickColumnTransform.GetComponentsInChildren<InputGridFieldButtonControlMapperManager>();
            }
            for (int i = 0; i < children.Length; i++)
            {
                InputGridFieldButtonControlMapperManager inputGrid = children[i];
                if (isKeyboard)
                {
                    ActionElementMap actionElementMap = controllerMap.GetElementMap(inputGrid.GetActionElementMapId());
                    if (actionElementMap != null)
                    {
                        Sprite sprite = keyboardGlyphs.GetGlyph(actionElementMap);
                        inputGrid.SetScale(defaultSizeScale);
                        inputGrid.UpdateButton(sprite);
                    }
                    else
                    {
                        inputGrid.SetScale(defaultSizeScale);
                        inputGrid.UpdateButton(null);
                        inputGrid.TextMeshPro.text = "";
                    }
                }
                else
                {
                    ActionElementMap actionElementMap = controllerMap.GetElementMap(inputGrid.GetActionElementMapId());
                    if (actionElementMap != null)
                    {
                        inputGrid.EnableButton();
                        Sprite sprite = joystickGlyphs.GetGlyph(actionElementMap);
                        if (sprite)
                        {
                            inputGrid.SetScale(buttonJoystickScale);
                        }
                        else
                        {
                            inputGrid.SetScale(defaultSizeScale);
                        }
                        inputGrid.UpdateButton(sprite);
                    }
                    else
                    {
                        inputGrid.SetScale(defaultSizeScale);
                        inputGrid.UpdateButton(null);
                        inputGrid.TextMeshPro.text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Stops joystick input for this screen and returns the restore-defaults button, hidden,
        /// under this object.
        /// </summary>
        public void Hide()
        {
            inputManager.DisableControlMapperManagerJoystickInput();
            restoreDefaultsButtonControlMapperManager.gameObject.SetActive(false);
            restoreDefaultsButtonControlMapperManager.transform.parent = transform;
        }

        /// <summary>
        /// Redraws the view shown last; before any refresh this is KeyboardOrJoystick.
        /// </summary>
        public void Show()
        {
            RefreshControlMapper(currentCategory);
        }

        /// <summary>
        /// Shows the restore-defaults button and moves it under newParent; assigning
        /// Transform.parent keeps its world position.
        /// </summary>
        public void SetDefaultsButtonParent(Transform newParent)
        {
            restoreDefaultsButtonControlMapperManager.gameObject.SetActive(true);
            restoreDefaultsButtonControlMapperManager.transform.parent = newParent;
        }

        /// <summary>
        /// The keyboard map is always redrawn; skipJoystick stops before the joystick map, which
        /// the mouse view relies on since its joystick column is hidden. A null map is logged and
        /// skipped by ConfigureMapRoutine.
        /// </summary>
        public void UpdateAllIconButtons(CategoryEnum category, bool skipJoystick = false)
        {
            ControllerMap keyboardControllerMap = ReInput.players.Players[0].controllers.maps.GetMap(ControllerType.Keyboard, 0, (int)category, 0);
            ConfigureMapRoutine(keyboardControllerMap, true);
            if (skipJoystick) { return; }

            ControllerMap joystickControllerMap = ReInput.players.Players[0].controllers.maps.GetMap(ControllerType.Joystick, 0, (int)category, 0);
            ConfigureMapRoutine(joystickControllerMap, false);
        }

        /// <summary>
        /// Saves bindings, then calls Reset when the saved language index differs from
        /// LanguagesIndexes.LanguageIndex, or when no language is saved and the current index is
        /// not ENGLISH_INDEX; with no userDataStore nothing happens.
        /// </summary>
        public void Save()
        {
            if (ReInput.userDataStore == null) { return; }

            ReInput.userDataStore.Save();
            if (ReferenceSingleton<AssetsReference>.Instance.SaveSystem.HasLanguageSaveKey())
            {
                if (ReferenceSingleton<AssetsReference>.Instance.SaveSystem.LoadLanguage() != LanguagesIndexes.LanguageIndex)
                {
                    Reset();
                }
            }
            else if (LanguagesIndexes.LanguageIndex != LanguagesIndexes.ENGLISH_INDEX)
            {
                Reset();
            }
        }

        /// <summary>
        /// ForceRefresh after loading lets the mapper show the loaded bindings.
        /// </summary>
        public void Load()
        {
            if (ReInput.userDataStore == null) { return; }

            ReInput.userDataStore.Load();
            controlMapper.ForceRefresh();
        }

        public void OnOpenWindowControlMapperManager()
        {
        }

        /// <summary>
        /// The glyph redraw waits one frame, but VerifyDefaultKeys runs immediately, before it; the
        /// mouse view again skips the joystick map.
        /// </summary>
        public void OnCloseWindowControlMapperManager()
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                if (currentCategory == CategoryEnum.Mouse)
                {
                    UpdateAllIconButtons(currentCategory, true);
                }
                else
                {
                    UpdateAllIconButtons(currentCategory);
                }
            });
            VerifyDefaultKeys();
        }
    }
}
