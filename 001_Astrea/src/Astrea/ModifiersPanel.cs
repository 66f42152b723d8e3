/*
 * Builds and drives the run-modifier picker. Modifier rows come from a pool into a grid and are
 * tracked line by line, chosen modifiers appear as icons in a separate strip, and picks are saved
 * and reloaded per character. Outside the battle scene the rows cover every non-daily modifier,
 * and Start waits for localization before building them; when built in the battle scene, the rows
 * list only the run's active modifiers and joystick select is ignored. Choosing a modifier through
 * AddModifier disables the rows it mutes and drops them from the selection, and RemoveModifier
 * re-enables them. With a joystick, Update moves a highlight across the grid and down into a
 * button strip, scrolling with a short tween; showing the panel reloads the saved selection and
 * hiding it saves the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GalreNia.Events;
using DG.Tweening;
using UnityEngine.UI;
using Astrea.RunModifiers;

namespace Astrea
{
    public class ModifiersPanel : MonoBehaviour
    {
        /// <summary>
        /// Which part of the panel the joystick highlight is in: the grid of modifier rows or the
        /// strip of action buttons below it.
        /// </summary>
        public enum StateEnum
        {
            Modifiers,
            Buttons
        }

        #region Fields
        [Header("Components")]
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private RectTransform contentTransform;
        [SerializeField]
        private Scrollbar activeScrollbar;
        [SerializeField]
        private GameObject modifierHorizontalLayoutPrefab;
        [SerializeField]
        private GridLayoutGroup gridLayoutGroup;

        [SerializeField]
        private RectTransform scrollRectBaseRectTransform;

        [SerializeField]
        private Image scrollbarImage;

        /// <summary>
        /// Extra height taken off the modifier scroll area for each selected-icon line, on top of
        /// MODIFIER_HEIGHT_DEFAULT; with 40 and 53, each line shrinks the scroll area by 93.
        /// </summary>
        [Header("Buttons")]
        [SerializeField]
        private float scrollRectHeightModifier = 40;

        [Header("ForceRebuild")]
        [SerializeField]
        protected RectTransform rectTransformParent;

        [Header("Select Modifiers")]
        [SerializeField]
        private RectTransform selectedModifiersHorizontalLayout;
        [SerializeField]
        private GridLayoutGroup selectedModifiersContentGridLayoutGroup;
        [SerializeField]
        private GameObject modifierLevelIconModifiersPanelPrefab;
        /// <summary>
        /// Icons of the chosen modifiers in the order they were added; SaveModifiers sorts them by
        /// type, but GetRunCustomizationActiveRunModifiers returns this order.
        /// </summary>
        protected List<ModifierLevelIconModifiersPanel> selectedModifiersList = new List<ModifierLevelIconModifiersPanel>();
        /// <summary>
        /// Modifier rows indexed as [line][element], mirroring the grid: every line but the last
        /// holds exactly gridLayoutGroup.constraintCount rows, and there is always at least one
        /// line, possibly empty.
        /// </summary>
        protected List<List<ModifierHorizontalLayout>> modifierHorizontalLayoutListList = new List<List<ModifierHorizontalLayout>>();

        [Header("Buttons")]
        [SerializeField]
        protected Button randomSelectionButton;
        [SerializeField]
        protected Button clearModifiersButton;
        [SerializeField]
        protected Button backButton;
        /// <summary>
        /// The back button is not in this list; the joystick reaches it through cancel.
        /// </summary>
        protected List<ZoomableInstance> buttonsZoomableInstancesList = new List<ZoomableInstance>();

        [Header("ModifiersPanelBattleScene")]
        [SerializeField]
        private bool isBattleScene = false;
        /// <summary>
        /// Set one frame after the panel is shown and cleared on hide; Update and
        /// OnInputChangedToMouseToggleObjects do nothing while it is false.
        /// </summary>
        protected bool isOnModifierPanel = false;

        private const float SCROLL_SPEED_DURATION = 0.15F;
        /// <summary>
        /// Height of one selected-icon line, used by VerifyLayout for the strip, the scroll area
        /// and the scrollbar.
        /// </summary>
        private const float MODIFIER_HEIGHT_DEFAULT = 53;
        #endregion

        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        protected RunModifiersHandler runModifiersHandler;

        protected StateEnum currentState;
        protected int currentModifierLineIndex;
        protected int currentModifierElementIndex;
        protected int currentButtonIndex;

        /// <summary>
        /// Scroll tween currently running, kept so a new move can kill it before starting another;
        /// null when idle.
        /// </summary>
        protected Tweener tweenerNavigation;
        /// <summary>
        /// Element that currently has the hover look; each move calls OnMouseExit on it before
        /// replacing it.
        /// </summary>
        protected ZoomableInstance currentZoomableInstance;

        protected SaveSystem saveSystem;

        /// <summary>
        /// One more than the selected grid's constraint count; VerifyLayout divides the icon count
        /// by it to get the number of filled lines.
        /// </summary>
        protected int selectedModifiersConstraint;

        /// <summary>
        /// Points to the panel whose Awake ran last.
        /// </summary>
        public static ModifiersPanel Instance;

        /// <summary>
        /// These heights are read once in Awake, so VerifyLayout always sizes from the originals
        /// instead of shrinking an already shrunk value.
        /// </summary>
        protected float scrollRectBaseOriginalHeight;

        protected float scrollbarImageOriginalHeight;

        public List<ModifierLevelIconModifiersPanel> SelectedModifiersList => selectedModifiersList;

        private void Awake()
        {
            Instance = this;
            // With a constraint count of 4 this is 5, so VerifyLayout counts 0 lines for up to 4
            // icons, 1 line for 5 to 9 and 2 lines from 10.
            selectedModifiersConstraint = selectedModifiersContentGridLayoutGroup.constraintCount + 1;
            scrollRectBaseOriginalHeight = scrollRectBaseRectTransform.sizeDelta.y;
            scrollbarImageOriginalHeight = scrollbarImage.rectTransform.sizeDelta.y;
        }

        private void Start()
        {
            saveSystem = ReferenceSingleton<AssetsReference>.Instance.SaveSystem;
            runModifiersHandler = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler;
            // Order matters: UpdateButtons treats this list as left to right, so the random button
            // is index 0 and the clear button index 1.
            buttonsZoomableInstancesList.Add(randomSelectionButton.GetComponent<ZoomableInstance>());
            buttonsZoomableInstancesList.Add(clearModifiersButton.GetComponent<ZoomableInstance>());
            // Rows are built from Start only outside the battle scene.
            if (!isBattleScene)
            {
                StartCoroutine(WaitnUtilLocalizationTableIsLoaded());
            }
        }

        /// <summary>
        /// Checks every frame until the localization manager exists and reports its table loaded,
        /// then builds the rows once.
        /// </summary>
        private IEnumerator<WaitUntil> WaitnUtilLocalizationTableIsLoaded()
        {
            yield return new WaitUntil(() =>
            {
                return ReferenceSingleton<LocalizationManager>.Instance && ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded;
            });
            Populate();
        }

        /// <summary>
        /// Handles joystick navigation only. It returns early when paused, when the joystick is not
        /// in use or while the panel is closed, then reads every input once and hands them all to
        /// the handler for the current state, where the first true input in a fixed order wins.
        /// </summary>
        private void Update()
        {
            if (inputManager.IsPaused)
            {
                return;
            }

            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            if (!isOnModifierPanel)
            {
                return;
            }

            bool up = inputManager.GetVerticalAxisUp();
            bool down = inputManager.GetVerticalAxisDown();
            bool right = inputManager.GetHorizontalAxisRight();
            bool left = inputManager.GetHorizontalAxisLeft();
            bool select = inputManager.GetSelectButtonUp();
            bool cancel = inputManager.GetCancelButtonUp();

            switch (currentState)
            {
                case StateEnum.Modifiers:
                    UpdateModifiers(up, down, right, left, select, cancel);
                    break;
                case StateEnum.Buttons:
                    UpdateButtons(up, down, right, left, select, cancel);
                    break;
            }
        }

        /// <summary>
        /// Moves the highlight along the button strip without wrapping. Up returns to the grid at
        /// the remembered line and element, select clicks the highlighted button and cancel clicks
        /// back.
        /// </summary>
        private void UpdateButtons(bool up, bool down, bool right, bool left, bool select, bool cancel)
        {
            if (up)
            {
                buttonsZoomableInstancesList[currentButtonIndex].OnMouseExit();
                ChangeState(StateEnum.Modifiers);
            }
            else if (down)
            {
                
            }
            else if (right)
            {
                buttonsZoomableInstancesList[currentButtonIndex].OnMouseExit();

                currentButtonIndex++;
                // Clamp rather than wrap: pressing right on the last button leaves it highlighted.
                if (currentButtonIndex >= buttonsZoomableInstancesList.Count)
                {
                    currentButtonIndex = buttonsZoomableInstancesList.Count - 1;
                }

                buttonsZoomableInstancesList[currentButtonIndex].OnMouseOver();
            }
            else if (left)
            {
                buttonsZoomableInstancesList[currentButtonIndex].OnMouseExit();

                currentButtonIndex--;
                if (currentButtonIndex < 0)
                {
                    currentButtonIndex = 0;
                }

                buttonsZoomableInstancesList[currentButtonIndex].OnMouseOver();
            }
            else if (select)
            {
                // Fires the button's own onClick, so random and clear run the same handlers a
                // mouse click would.
                buttonsZoomableInstancesList[currentButtonIndex].GetComponent<Button>().onClick.Invoke();
            }
            else if (cancel)
            {
                buttonsZoomableInstancesList[currentButtonIndex].OnMouseExit();
                backButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// Moves the highlight through the grid, clamping indices and never wrapping. Up and down
        /// change the line and scroll, relying on the tween's completion to hover the new element;
        /// left and right stay on the line and hover at once.
        /// </summary>
        private void UpdateModifiers(bool up, bool down, bool right, bool left, bool select, bool cancel)
        {
            if (up)
            {
                currentZoomableInstance.OnMouseExit();

                // Going up needs no element clamp, because every line above another line is full.
                currentModifierLineIndex--;

                if (currentModifierLineIndex < 0)
                {
                    currentModifierLineIndex = 0;
                }

                currentZoomableInstance = GetCurrentModifierZoomable();
                ChangeModifierActiveScrollBarValue();
            }
            else if (down)
            {
                currentZoomableInstance.OnMouseExit();

                currentModifierLineIndex++;

                // Past the last line, the battle scene keeps the highlight on that line; elsewhere
                // it drops into the button strip and keeps the last line index for when up brings
                // it back.
                if (currentModifierLineIndex >= modifierHorizontalLayoutListList.Count)
                {
                    currentModifierLineIndex = modifierHorizontalLayoutListList.Count - 1;

                    if (!isBattleScene)
                    {
                        ChangeState(StateEnum.Buttons);
                        return;
                    }
                }

                // The last line can be shorter: with 3 per line and 7 rows, moving down from
                // element 2 of the second line lands on element 0 of the one-entry last line.
                if (currentModifierElementIndex >= modifierHorizontalLayoutListList[currentModifierLineIndex].Count)
                {
                    currentModifierElementIndex = modifierHorizontalLayoutListList[currentModifierLineIndex].Count - 1;
                }

                currentZoomableInstance = GetCurrentModifierZoomable();
                ChangeModifierActiveScrollBarValue();
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

                currentModifierElementIndex++;

                if (currentModifierElementIndex >= modifierHorizontalLayoutListList[currentModifierLineIndex].Count)
                {
                    currentModifierElementIndex = modifierHorizontalLayoutListList[currentModifierLineIndex].Count - 1;
                }

                currentZoomableInstance = GetCurrentModifierZoomable();
                currentZoomableInstance.OnMouseOver();
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                currentModifierElementIndex--;

                if (currentModifierElementIndex < 0)
                {
                    currentModifierElementIndex = 0;
                }

                currentZoomableInstance = GetCurrentModifierZoomable();
                currentZoomableInstance.OnMouseOver();
            }
            else if (select && !isBattleScene)
            {
                modifierHorizontalLayoutListList[currentModifierLineIndex][currentModifierElementIndex].Select();
            }
            else if (cancel)
            {
                // Cancel clears the hover on the current row and leaves through the back button.
                modifierHorizontalLayoutListList[currentModifierLineIndex][currentModifierElementIndex].OnMouseExit();
                backButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// Battle-scene rows highlight their icon image; picker rows highlight their toggle.
        /// </summary>
        private ZoomableInstance GetCurrentModifierZoomable()
        {
            if (isBattleScene)
            {
                return modifierHorizontalLayoutListList[currentModifierLineIndex][currentModifierElementIndex].GetIconImageZoomableInstance();
            }
            else
            {
                return modifierHorizontalLayoutListList[currentModifierLineIndex][currentModifierElementIndex].GetToggleZoomableInstance();
            }
        }

        /// <summary>
        /// Picks the element to highlight from the indices kept for the target state, hovers it,
        /// and only then records the new state.
        /// </summary>
        protected void ChangeState(StateEnum newState)
        {
            switch (newState)
            {
                case StateEnum.Modifiers:
                    currentZoomableInstance = GetCurrentModifierZoomable();
                    break;
                case StateEnum.Buttons:
                    currentZoomableInstance = buttonsZoomableInstancesList[currentButtonIndex];
                    break;
            }

            currentZoomableInstance.OnMouseOver();
            currentState = newState;
        }

        /// <summary>
        /// Returns every existing row to the pool, then rebuilds the rows and the line lists from
        /// scratch.
        /// </summary>
        protected void Populate()
        {
            selectedModifiersList.Clear();
            modifierHorizontalLayoutListList.Clear();
            Store();

            int constraint = gridLayoutGroup.constraintCount;

            List<RunModifier> runModifiers = new List<RunModifier>();

            // The battle scene lists only the run's active modifiers; elsewhere every modifier
            // except the daily-only ones.
            if (isBattleScene)
            {
                for (int i = 0; i < runModifiersHandler.ActiveRunModifiers.Count; i++)
                {
                    runModifiers.Add(runModifiersHandler.ActiveRunModifiers[i]);
                }
            }
            else
            {
                for (int i = 0; i < runModifiersHandler.AllRunModifiersList.Count; i++)
                {
                    // Only populate if it's not a DailyOnly Modifier
                    if (runModifiersHandler.AllRunModifiersList[i].DailyRunOnly)
                    {
                        continue;
                    }

                    runModifiers.Add(runModifiersHandler.AllRunModifiersList[i]);
                }
            }

            // OrderBy keeps the handler's order within each type, so the rows end up grouped by
            // type.
            runModifiers = runModifiers.OrderBy(a => a.RunModifierType).ToList();

            // Splits the rows into lines of the grid's constraint count: with 3 per line and 7
            // modifiers, the lines hold 3, 3 and 1, matching the visual grid the joystick
            // navigates.
            int currentAmount = 0;
            int currentLine = 0;

            // The first line is added up front, so even with no modifiers there is one empty line.
            modifierHorizontalLayoutListList.Add(new List<ModifierHorizontalLayout>());
            for (int i = 0; i < runModifiers.Count; i++)
            {
                if (currentAmount == constraint)
                {
                    modifierHorizontalLayoutListList.Add(new List<ModifierHorizontalLayout>());
                    currentLine++;
                    currentAmount = 0;
                }

                ModifierHorizontalLayout modifierHorizontalLayout = ReferenceSingleton<PoolHandler>.Instance.GetObject(modifierHorizontalLayoutPrefab.name, contentTransform).GetComponent<ModifierHorizontalLayout>();

                if (isBattleScene)
                {
                    modifierHorizontalLayout.Populate(runModifiers[i], false);
                }
                else
                {
                    modifierHorizontalLayout.Populate(runModifiers[i]);
                }

                

                modifierHorizontalLayoutListList[currentLine].Add(modifierHorizontalLayout);

                currentAmount++;
            }
        }

        /// <summary>
        /// Returns every row under contentTransform to the pool; the count is read once before the
        /// loop, and each pass takes whatever child is at index 0.
        /// </summary>
        private void Store()
        {
            int childs = contentTransform.childCount;

            for (int i = 0; i < childs; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(contentTransform.GetChild(0).gameObject);
            }
        }

        protected void ChangeModifierActiveScrollBarValue()
        {
            float newScrollValue = 1;

            if (modifierHorizontalLayoutListList.Count > 1)
            {
                newScrollValue = 1 - (float)currentModifierLineIndex / (modifierHorizontalLayoutListList.Count - 1);
            }

            // Kills a running tween so that only one tween drives the scrollbar when moves come
            // quickly.
            if (tweenerNavigation != null)
            {
                tweenerNavigation.Kill();
                tweenerNavigation = null;
            }

            // On completion the exact target value is set and the current element is hovered,
            // which is how up and down moves get their highlight.
            tweenerNavigation = DOTween.To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue, SCROLL_SPEED_DURATION).OnComplete(() =>
            {
                activeScrollbar.value = newScrollValue;
                currentZoomableInstance.OnMouseOver();
                tweenerNavigation = null;
            });
        }

        /// <summary>
        /// Adds an icon for the modifier to the selected strip. Then, for each modifier it mutes,
        /// it disables that modifier's row and removes it from the selection if it was chosen. The
        /// layout is resized once after all mutes, and the new icon joins selectedModifiersList
        /// last.
        /// </summary>
        public void AddModifier(Astrea.RunModifiers.RunModifier runModifier)
        {
            ModifierLevelIconModifiersPanel modifierLevelIconModifiersPanel = ReferenceSingleton<PoolHandler>.Instance.GetObject(modifierLevelIconModifiersPanelPrefab.name, selectedModifiersContentGridLayoutGroup.transform).GetComponent<ModifierLevelIconModifiersPanel>();
            modifierLevelIconModifiersPanel.Initialize(runModifier);

            List<RunModifier> modifiersToMute = runModifier.RunModifiersToMute;

            for (int i = 0; i < modifiersToMute.Count; i++)
            {
                RunModifier muteModifier = modifiersToMute[i];

                ModifierHorizontalLayout modifierHorizontalLayout = null;

                // Searches line by line and stops at the first line that holds the muted
                // modifier's row.
                for (int j = 0; j < modifierHorizontalLayoutListList.Count; j++)
                {
                    modifierHorizontalLayout = modifierHorizontalLayoutListList[j].Find(a => a.RunModifier == muteModifier);

                    if (modifierHorizontalLayout != null)
                    {
                        break;
                    }
                }

                modifierHorizontalLayout.Disable();

                // Yields the muted modifier itself if one of the selected icons carries it,
                // otherwise null.
                RunModifier selectedModifierToMute = selectedModifiersList.Where(a => a.GetRunModifier() == muteModifier).Select(a => a.GetRunModifier()).FirstOrDefault();

                if (selectedModifierToMute != null)
                {
                    // Called without a layout update, since VerifyLayout runs once after the loop;
                    // this call also re-enables the rows that the removed modifier had muted.
                    RemoveModifier(selectedModifierToMute);
                }
            }

            // VerifyLayout sizes from the number of children under the selected grid, not from
            // selectedModifiersList.
            VerifyLayout();

            selectedModifiersList.Add(modifierLevelIconModifiersPanel);
        }

        /// <summary>
        /// Resizes the selected strip, the modifier scroll area and the scrollbar from the number
        /// of full icon lines, then forces a rebuild so the new sizes apply at once. With 53 per
        /// line and a modifier of 40, two lines give a strip of 106 + 53 = 159, a scroll area 186
        /// below its original height and a scrollbar 106 below its original. Zero lines give a
        /// strip of 26.5, a scroll area at its original height and a scrollbar 26.5 taller than its
        /// original.
        /// </summary>
        private void VerifyLayout()
        {
            int lines = selectedModifiersContentGridLayoutGroup.transform.childCount / selectedModifiersConstraint;

            float newModifiersPanelHeight = 0;

            float offsetScrollRectHeight = 0;

            if (lines == 0)
            {
                newModifiersPanelHeight = -26.5F;
            }
            else
            {
                newModifiersPanelHeight = lines * MODIFIER_HEIGHT_DEFAULT;
                offsetScrollRectHeight = lines * (MODIFIER_HEIGHT_DEFAULT + scrollRectHeightModifier);
            }

            //Base Panel
            float newSelectModifiersPanelHeight = newModifiersPanelHeight + MODIFIER_HEIGHT_DEFAULT;

            selectedModifiersHorizontalLayout.sizeDelta = new Vector2(selectedModifiersHorizontalLayout.sizeDelta.x, newSelectModifiersPanelHeight);

            //Modifiers Scroll Rect
            float newRectTransformsBaseHeight = scrollRectBaseOriginalHeight - offsetScrollRectHeight;
            scrollRectBaseRectTransform.sizeDelta = new Vector2(scrollRectBaseRectTransform.sizeDelta.x, newRectTransformsBaseHeight);

            //Scrollbar
            float newScrollBarHeight = scrollbarImageOriginalHeight - newModifiersPanelHeight;

            scrollbarImage.rectTransform.sizeDelta = new Vector2(scrollbarImage.rectTransform.sizeDelta.x, newScrollBarHeight);

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformParent);
        }

        /// <summary>
        /// Removes the modifier's icon if it is selected and returns the icon to the pool, then
        /// re-enables the first row found for each modifier it mutes, even when the modifier itself
        /// was not selected. The layout is resized only when asked, so callers that resize
        /// afterwards can skip it.
        /// </summary>
        public void RemoveModifier(Astrea.RunModifiers.RunModifier runModifier, bool needsVerifyLayout = false)
        {
            ModifierLevelIconModifiersPanel modifierLevelIconModifiersPanel = selectedModifiersList.Find(a => a.GetRunModifier() == runModifier);

            if (modifierLevelIconModifiersPanel != null)
            {
                selectedModifiersList.Remove(modifierLevelIconModifiersPanel);
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(modifierLevelIconModifiersPanel.gameObject);
            }

            List<RunModifier> modifiersToMute = runModifier.RunModifiersToMute;

            for (int i = 0; i < modifiersToMute.Count; i++)
            {
                RunModifier mutedModifier = modifiersToMute[i];

                for (int j = 0; j < modifierHorizontalLayoutListList.Count; j++)
                {
                    ModifierHorizontalLayout modifierHorizontalLayout = modifierHorizontalLayoutListList[j].Find(a => a.RunModifier == mutedModifier);

                    if (modifierHorizontalLayout != null)
                    {
                        modifierHorizontalLayout.Enable();
                        break;
                    }
                }
            }

            if (needsVerifyLayout)
            {
                VerifyLayout();
            }
        }

        /// <summary>
        /// Saves the selected modifiers' names, sorted by type, under the current character's name;
        /// an empty selection is saved as an empty list.
        /// </summary>
        private void SaveModifiers()
        {
            List<RunModifier> activeRunModifiers = new List<RunModifier>();

            for (int i = 0; i < selectedModifiersList.Count; i++)
            {
                RunModifier runModifier = selectedModifiersList[i].GetRunModifier();
                activeRunModifiers.Add(runModifier);
            }

            activeRunModifiers = activeRunModifiers.OrderBy(a => a.RunModifierType).ToList();

            List<string> runModifiers = new List<string>();

            for (int i = 0; i < activeRunModifiers.Count; i++)
            {
                runModifiers.Add(activeRunModifiers[i].name);
            }

            saveSystem.SaveModifiersRunCustomization(runModifiers, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }

        /// <summary>
        /// Restores the saved selection for the current character and does nothing when nothing was
        /// saved. Names that GetRunModifier does not resolve are skipped. Each resolved modifier
        /// goes through AddModifier, so its mutes apply, and its row's toggle is turned on through
        /// the without-notify setter.
        /// </summary>
        private void LoadModifiers()
        {
            string character = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName;

            if (!saveSystem.HasModifiersRunCustomizationSaveKey(character))
            {
                return;
            }

            List<string> modifiers = saveSystem.LoadModifiersRunCustomization(character);

            for (int i = 0; i < modifiers.Count; i++)
            {
                RunModifier modifier = runModifiersHandler.GetRunModifier(modifiers[i]);

                if (modifier != null)
                {
                    AddModifier(modifier);

                    // Unlike the mute searches, this loop does not stop at the first match and
                    // turns on every row that carries the modifier.
                    for (int j = 0; j < modifierHorizontalLayoutListList.Count; j++)
                    {
                        ModifierHorizontalLayout modifierHorizontalLayout = modifierHorizontalLayoutListList[j].Find(a => a.RunModifier == modifier);

                        if (modifierHorizontalLayout != null)
                        {
                            modifierHorizontalLayout.SetToggleIsOnWithoutNotify(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the selection: every icon under the selected grid goes back to the pool, every
        /// row is reset, the list is cleared and the layout is resized. The icon count is read
        /// once, and each pass takes child 0.
        /// </summary>
        private void CleanAllModifiers()
        {
            int childs = selectedModifiersContentGridLayoutGroup.transform.childCount;

            for (int i = 0; i < childs; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(selectedModifiersContentGridLayoutGroup.transform.GetChild(0).gameObject);
            }

            for (int i = 0; i < modifierHorizontalLayoutListList.Count; i++)
            {
                List<ModifierHorizontalLayout> modifierHorizontalLayoutList = modifierHorizontalLayoutListList[i];

                for (int j = 0; j < modifierHorizontalLayoutList.Count; j++)
                {
                    modifierHorizontalLayoutList[j].Reset();
                }
            }

            selectedModifiersList.Clear();
            VerifyLayout();
        }

        /// <summary>
        /// Returns a new list in selection order, unsorted, unlike the list SaveModifiers writes.
        /// </summary>
        public List<RunModifier> GetRunCustomizationActiveRunModifiers()
        {
            List<RunModifier> runModifiers = new List<RunModifier>();
            for (int i = 0; i < SelectedModifiersList.Count; i++)
            {
                runModifiers.Add(SelectedModifiersList[i].GetRunModifier());
            }

            return runModifiers;
        }

        /// <summary>
        /// Opens the panel and rebuilds the selection from the save; with a joystick it also
        /// highlights the first row and scrolls to the top.
        /// </summary>
        public virtual void OnShowModifiersPanel()
        {
            canvas.enabled = true;
            // isOnModifierPanel turns true only after a frame, so Update ignores input during the
            // frame the panel opens.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => 
            {
                isOnModifierPanel = true;
            });

            // Clearing comes before loading so that saved modifiers are not added on top of the
            // previous selection.
            CleanAllModifiers();
            LoadModifiers();

            VerifyLayout();

            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            currentModifierElementIndex = 0;
            currentModifierLineIndex = 0;
            ChangeState(StateEnum.Modifiers);

            ChangeModifierActiveScrollBarValue();
        }

        /// <summary>
        /// Closing always saves the current selection; the hover is cleared only when the joystick
        /// is in use.
        /// </summary>
        public virtual void OnHideModifiersPanel()
        {
            canvas.enabled = false;
            isOnModifierPanel = false;

            SaveModifiers();

            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            if (currentZoomableInstance != null)
            {
                currentZoomableInstance.OnMouseExit();
            }
        }

        /// <summary>
        /// Runs when the input device changes while the panel is open. It clears any hover, and if
        /// the joystick is now in use it restarts the highlight at the first row and scrolls to the
        /// top.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!isOnModifierPanel)
            {
                return;
            }

            if (currentZoomableInstance != null)
            {
                currentZoomableInstance.OnMouseExit();
            }

            if (!inputManager.IsJoystickBeingUsed)
            {
                return;
            }

            currentModifierElementIndex = 0;
            currentModifierLineIndex = 0;
            ChangeState(StateEnum.Modifiers);

            ChangeModifierActiveScrollBarValue();
        }

        /// <summary>
        /// Replaces the selection with a randomized set from the handler. First every matching
        /// row's toggle is turned on without notify, skipping modifiers that have no row. Then each
        /// modifier is added in order, so later picks can mute and remove earlier ones.
        /// </summary>
        public void OnRandomSelectionButtonPressed()
        {
            OnClearModifiersButtonPressed();

            List<RunModifier> randomizedRunModifiers = runModifiersHandler.GetRandomizedRunModifiers(false);
            for (int i = 0; i < randomizedRunModifiers.Count; i++)
            {
                RunModifier modifier = randomizedRunModifiers[i];
                modifierHorizontalLayoutListList.ForEach(a =>
                {
                    ModifierHorizontalLayout x = a.Where(b => b.RunModifier == modifier).Select(c => c).FirstOrDefault();
                    x?.SetToggleIsOnWithoutNotify(true);
                });
            }

            for (int i = 0; i < randomizedRunModifiers.Count; i++)
            {
                AddModifier(randomizedRunModifiers[i]);
            }
        }

        public void OnClearModifiersButtonPressed()
        {
            CleanAllModifiers();
        }

        /// <summary>
        /// Refreshes the text of every row after a language change.
        /// </summary>
        public void OnLanguageChanged()
        {
            for (int i = 0; i < modifierHorizontalLayoutListList.Count; i++)
            {
                List<ModifierHorizontalLayout> modifierHorizontalLayoutList = modifierHorizontalLayoutListList[i];

                for (int j = 0; j < modifierHorizontalLayoutList.Count; j++)
                {
                    modifierHorizontalLayoutList[j].PopulateText();
                }
            }
        }
    }
}
