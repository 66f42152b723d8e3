/*
 * Lets the player pick a per-character set of virtue runes, laid out as a corruption meter of rune
 * slots. On show, saved runes (or empty placeholders) go into the meter through
 * RunesPanelInitializer. SelectVirtueOnCorruptionMeter records a slot index, fills a grid with
 * that slot's candidates from RandomVirtuesPool and greys the other slots; SelectActionState then
 * puts the chosen rune into the slot. Joystick input runs a three-state machine (meter, grid,
 * buttons) from Update, and every handler shares currentZoomableInstance as the highlighted
 * element. On hide, the slots are saved for the current character, or the save key is deleted when
 * every slot holds the empty action.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using DG.Tweening;
using FMODUnity;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.RunModifiers.VirtuesPanel
{
    public class VirtuesPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Canvas canvas;
        [SerializeField] private RectTransform contentTransform;
        [SerializeField] private FadeCanvasGroup selectActionsVerticalLayoutTransform;
        [SerializeField] private Image viewportImage;
        [SerializeField] private Scrollbar activeScrollbar;
        [SerializeField] private GameObject runeInstanceVirtuesPanelPrefab;
        [SerializeField] private GridLayoutGroup actionContentGridLayout;
        [SerializeField] private TextMeshProUGUI selectAVirtueTMP;

        [Header("Corruption Meter")]
        [SerializeField] private PlayerHearts playerHearts;
		[SerializeField] private RunesPanel runesPanel;
		[SerializeField] private RunesPanelInitializer runesPanelInitializer;

        [Header("Battle Actions")]
        [SerializeField] private BattleActionsList battleActionsList;
		[SerializeField] private BattleAction emptyVirtueSlotAction;

        [Header("Random VirtuesPool")]
        [SerializeField] private RandomVirtuesPool randomVirtuesPool;
        [SerializeField] private Character anyCharacter;

        [Header("Buttons")]
        [SerializeField] private Button randomizeSelectedSlotButton;
        [SerializeField] private Button randomizeSetButton;
        [SerializeField] private Button clearSlotsButton;
        [SerializeField] protected Button backButton;

        /// <summary>
        /// DOTween duration, in seconds, of the scrollbar move between grid rows.
        /// </summary>
        private const float SCROLL_SPEED_DURATION = 0.15f;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

		/// <summary>
		/// Set one frame after the panel is shown, so Update ignores input read in the opening
		/// frame; cleared on hide.
		/// </summary>
		private bool isOnVirtuesPanel;

        /// <summary>
        /// -1 means no meter slot is selected. Otherwise it indexes RuneInstances,
        /// originalVirtueColorsList and the pool's per-slot candidate lists.
        /// </summary>
        private int currentSelectedSlotIndex = -1;

		/// <summary>
		/// Holds the non-null meter instances in reverse slot order; see
		/// InitializeCorruptionMeterList.
		/// </summary>
		private List<ZoomableInstance> corruptionMeterZoomableInstanceList;
        
		private Coroutine actionPopulateCoroutine;

        /// <summary>
        /// Tells which group has joystick focus; Update dispatches on it.
        /// </summary>
        public enum StateEnum
        {
            CorruptionMeter,
            Actions,
            Buttons,
        }
        private StateEnum currentState;

        private int currentVirtueIndex;

        private List<ZoomableInstance> buttonsZoomableInstancesList;
		private int currentButtonIndex;

        /// <summary>
        /// One inner list per visual grid row, each with at most constraintCount cells. Row 0
        /// starts with the empty-action cell.
        /// </summary>
        private List<List<ZoomableInstance>> actionsZoomableListList;
        private int currentActionLineIndex;
        private int currentActionElementIndex;

        /// <summary>
        /// Running scrollbar tween. It is killed before a new one starts or focus leaves the grid,
        /// so its OnComplete cannot highlight a grid cell afterwards.
        /// </summary>
        private Tweener tweenerNavigation;

		/// <summary>
		/// Element that currently has the joystick highlight. Handlers call OnMouseExit on it
		/// before moving it.
		/// </summary>
		private ZoomableInstance currentZoomableInstance;

		private SaveSystem saveSystem;

        /// <summary>
        /// Colours a slot's action face had before greying, so the slot can be restored.
        /// </summary>
        public class OriginalVirtueColor
        {
            public Color ActionImageColor;
            public Color ActionValueColor;

			public OriginalVirtueColor(Color actionImageColor, Color actionValueColor)
			{
				ActionImageColor = actionImageColor;
				ActionValueColor = actionValueColor;
			}
        }

		/// <summary>
		/// Filled in runeInstances order, skipping nulls. Its index matches the slot index only
		/// when no instance is null.
		/// </summary>
		private List<OriginalVirtueColor> originalVirtueColorsList;

        public static VirtuesPanel Instance;

        /// <summary>
        /// Creates the navigation and colour lists before Start or any callback can use them.
        /// </summary>
        private void Awake()
        {
			// Singleton
			Instance = this;

            currentSelectedSlotIndex = -1;
            corruptionMeterZoomableInstanceList = new List<ZoomableInstance>();

            buttonsZoomableInstancesList = new List<ZoomableInstance>();
            actionsZoomableListList = new List<List<ZoomableInstance>>();

            originalVirtueColorsList = new List<OriginalVirtueColor>();
		}

		/// <summary>
		/// The order added here sets currentButtonIndex: 0 is randomize slot, 1 is randomize set, 2
		/// is clear slots.
		/// </summary>
		private void Start()
        {
			saveSystem = ReferenceSingleton<AssetsReference>.Instance.SaveSystem;

			buttonsZoomableInstancesList.Add(randomizeSelectedSlotButton.GetComponent<ZoomableInstance>());
            buttonsZoomableInstancesList.Add(randomizeSetButton.GetComponent<ZoomableInstance>());
            buttonsZoomableInstancesList.Add(clearSlotsButton.GetComponent<ZoomableInstance>());
		}

		/// <summary>
		/// Only joystick input is handled here; mouse input goes through the buttons directly. Each
		/// handler acts on the first true flag, in the order up, down, right, left, select, cancel.
		/// </summary>
		private void Update()
        {
            if (!inputManager.IsJoystickBeingUsed)
                return;
            if (!isOnVirtuesPanel)
                return;

            bool up = inputManager.GetVerticalAxisUp();
            bool down = inputManager.GetVerticalAxisDown();
            bool right = inputManager.GetHorizontalAxisRight();
            bool left = inputManager.GetHorizontalAxisLeft();
            bool select = inputManager.GetSelectButtonUp();
            bool cancel = inputManager.GetCancelButtonUp();

            switch (currentState)
            {
                case StateEnum.CorruptionMeter:
                	UpdateCorruptionMeter(up, down, right, left, select, cancel);
                    break;
                case StateEnum.Actions:
					UpdateActions(up, down, right, left, select, cancel);
                    break;
                case StateEnum.Buttons:
                	UpdateButtons(up, down, right, left, select, cancel);
                    break;
            }
		}

        /// <summary>
        /// Up from row 0 moves to the meter and down past the last row moves to the buttons. Both
        /// keep the row index clamped so a later return to the grid lands on a valid row.
        /// </summary>
        private void UpdateActions(bool up, bool down, bool right, bool left, bool select, bool cancel)
        {
            if (up)
            {
                currentZoomableInstance.OnMouseExit();

                currentActionLineIndex--;
                if (currentActionLineIndex < 0)
                {
					if (tweenerNavigation != null)
					{
						tweenerNavigation.Kill();

						tweenerNavigation = null;
					}

					currentActionLineIndex = 0;
                    ChangeState(StateEnum.CorruptionMeter);

                    return;
                }

                // Vertical moves do not call OnMouseOver here; the scroll tween's OnComplete
                // highlights the new cell once scrolling ends.
                currentZoomableInstance = actionsZoomableListList[currentActionLineIndex][currentActionElementIndex];

                ChangeActionsActiveScrollBarValue();
            }
            else if (down)
            {
                currentZoomableInstance.OnMouseExit();

                currentActionLineIndex++;
                if ((currentActionLineIndex) >= actionsZoomableListList.Count)
                {
					if (tweenerNavigation != null)
					{
						tweenerNavigation.Kill();

						tweenerNavigation = null;
					}

					currentActionLineIndex = actionsZoomableListList.Count - 1;
                    ChangeState(StateEnum.Buttons);

                    return;
                }

                // Only the last row can be short, so the column is clamped when moving down. With
                // constraintCount 4 and rows of 4 and 2, column 3 becomes column 1. Moving up
                // needs no clamp because upper rows are full.
                if (currentActionElementIndex >= actionsZoomableListList[currentActionLineIndex].Count)
                    currentActionElementIndex = actionsZoomableListList[currentActionLineIndex].Count - 1;

                currentZoomableInstance = actionsZoomableListList[currentActionLineIndex][currentActionElementIndex];

                ChangeActionsActiveScrollBarValue();
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

                currentActionElementIndex++;
                if (currentActionElementIndex >= actionsZoomableListList[currentActionLineIndex].Count)
                    currentActionElementIndex = actionsZoomableListList[currentActionLineIndex].Count - 1;

                currentZoomableInstance = actionsZoomableListList[currentActionLineIndex][currentActionElementIndex];
                currentZoomableInstance.OnMouseOver();
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                currentActionElementIndex--;
                if (currentActionElementIndex < 0)
                    currentActionElementIndex = 0;

				currentZoomableInstance = actionsZoomableListList[currentActionLineIndex][currentActionElementIndex];
                currentZoomableInstance.OnMouseOver();
            }
            else if (select)
            {
				// Select fires the cell's Button onClick, the same path as a mouse click, so the
				// element must carry a Button.
				currentZoomableInstance.GetComponent<Button>().onClick.Invoke();
            }
            else if (cancel)
            {
                // Row and column indexes are kept, so moving down again returns to the same cell.
                currentZoomableInstance.OnMouseExit();
                ChangeState(StateEnum.CorruptionMeter);
            }
        }

        /// <summary>
        /// Up returns to the grid when it has rows, otherwise to the meter. Down does nothing, left
        /// and right are clamped to the three buttons, and cancel fires backButton.
        /// </summary>
        private void UpdateButtons(bool up, bool down, bool right, bool left, bool select, bool cancel)
        {
            if (up)
            {
                currentZoomableInstance.OnMouseExit();

                if (actionsZoomableListList.Count > 0)
                {
					ChangeState(StateEnum.Actions);                
				
                	return;
                }

                ChangeState(StateEnum.CorruptionMeter);
            }
            else if (down)
            {
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

                currentButtonIndex++;
                if (currentButtonIndex >= buttonsZoomableInstancesList.Count)
                    currentButtonIndex = buttonsZoomableInstancesList.Count - 1;

                currentZoomableInstance = buttonsZoomableInstancesList[currentButtonIndex];
				currentZoomableInstance.OnMouseOver();
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                currentButtonIndex--;
                if (currentButtonIndex < 0)
                    currentButtonIndex = 0;

				currentZoomableInstance = buttonsZoomableInstancesList[currentButtonIndex];
				currentZoomableInstance.OnMouseOver();
            }
            else if (select)
            {
                currentZoomableInstance.GetComponent<Button>().onClick.Invoke();
            }
            else if (cancel)
            {
                currentZoomableInstance.OnMouseExit();
                backButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// The meter is the top group, so up does nothing. Down goes to the grid when it has rows,
        /// otherwise to the buttons. Left and right are clamped to the meter list.
        /// </summary>
        private void UpdateCorruptionMeter(bool up, bool down, bool right, bool left, bool select, bool cancel)
        {
            if (up)
            {

            }
            else if (down)
            {
                currentZoomableInstance.OnMouseExit();

                if (actionsZoomableListList.Count > 0)
                {
					ChangeState(StateEnum.Actions);

					return;
                }

                ChangeState(StateEnum.Buttons);
            }
            else if (right)
            {
                currentZoomableInstance.OnMouseExit();

				currentVirtueIndex++;
                if (currentVirtueIndex >= corruptionMeterZoomableInstanceList.Count)
                    currentVirtueIndex = corruptionMeterZoomableInstanceList.Count - 1;

                currentZoomableInstance = corruptionMeterZoomableInstanceList[currentVirtueIndex];
                currentZoomableInstance.OnMouseOver();
            }
            else if (left)
            {
                currentZoomableInstance.OnMouseExit();

                currentVirtueIndex--;
                if (currentVirtueIndex < 0)
                    currentVirtueIndex = 0;

				currentZoomableInstance = corruptionMeterZoomableInstanceList[currentVirtueIndex];
                currentZoomableInstance.OnMouseOver();
            }
            else if (select)
            {
                currentZoomableInstance.GetComponent<Button>().onClick.Invoke();


            }
            else if (cancel)
            {
                currentZoomableInstance.OnMouseExit();
                backButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// Takes the target group's stored index, so returning to a group restores its last
        /// position. The target list must hold an element at that index.
        /// </summary>
        private void ChangeState(StateEnum newState)
        {
            switch (newState)
            {
                case StateEnum.CorruptionMeter:
					currentZoomableInstance = corruptionMeterZoomableInstanceList[currentVirtueIndex];
                    break;
                case StateEnum.Actions:
					currentZoomableInstance = actionsZoomableListList[currentActionLineIndex][currentActionElementIndex];

                    break;
                case StateEnum.Buttons:
					currentZoomableInstance = buttonsZoomableInstancesList[currentButtonIndex];
                    break;
            }

			currentZoomableInstance.OnMouseOver();
			currentState = newState;
        }

        /// <summary>
        /// Mirrors the GridLayoutGroup's constraintCount so joystick rows match visual rows. With
        /// constraintCount 3, the empty cell plus five candidates give rows [empty,a,b] and
        /// [c,d,e]. currentSelectedSlotIndex must be a valid slot before this runs.
        /// </summary>
        private void PopulateActions()
        {
            Character currentCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;

            actionsZoomableListList.Clear();
			actionsZoomableListList.Add(new List<ZoomableInstance>());

			int constraintCount = actionContentGridLayout.constraintCount;

            int currentConstraintCount = 0;

            int currentActionsZoomableListIndex = 0;

            actionsZoomableListList[0].Add(InitializeAndGetEmptyAction());
            currentConstraintCount++;

            foreach (RandomVirtuesPoolCharacter randomVirtuesPoolCharacter in randomVirtuesPool.RandomVirtuesPoolCharacter)
            {
                if (randomVirtuesPoolCharacter.Character == currentCharacter || 
                randomVirtuesPoolCharacter.Character == anyCharacter)
                {
                    // Entries for the current character and for anyCharacter both contribute, in
                    // pool order.
                    List<RandomVirtuesRune> runesPanelSlotEffectQuantityList = randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes[currentSelectedSlotIndex].RandomVirtuesRunes;
                    for (int j = 0; j < runesPanelSlotEffectQuantityList.Count; j++)
                    {
                        Rune rune = runesPanelSlotEffectQuantityList[j].Rune;
                        // Tags the candidate with the selected slot before filtering. Candidates
                        // without an action or base data then take no grid cell.
                        rune.index = currentSelectedSlotIndex;
                        if (rune.BattleAction == null)
                            continue;
                        if (rune.BattleAction.BaseBattleActionData == null)
                            continue;

                        // Starts a new row once the current one holds constraintCount cells.
                        if (currentConstraintCount == constraintCount)
                        {
							actionsZoomableListList.Add(new List<ZoomableInstance>());
                            currentConstraintCount = 0;
                            currentActionsZoomableListIndex++;
                        }

                        RuneInstanceVirtuesPanel runeInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(runeInstanceVirtuesPanelPrefab.name, contentTransform).GetComponent<RuneInstanceVirtuesPanel>();
                        runeInstance.Initialize(rune, runesPanel, false, true);

						actionsZoomableListList[currentActionsZoomableListIndex].Add(runeInstance.GetComponent<ZoomableInstance>());
                        currentConstraintCount++;

                        // We use InvokeAfterFrame here, because after we grab a runeInstance from the pool, its localPosition is reset. To get rid of this problem,
                        // we need to do InvokeAfterFrame() and THEN set its localPosition, because then the problem of the localPosition reset will no longer be present
                        InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                        {
                            runeInstance.SetEnabledPosition(runeInstance.transform.localPosition);
							runeInstance.OnToggleActionButton(true);
                        });
					}
				}

                // Joystick navigation in the new grid starts at the top-left cell.
                currentActionLineIndex = 0;
				currentActionElementIndex = 0;
			}

            // Shows the grid and hides the select-a-virtue prompt.
            selectActionsVerticalLayoutTransform.Fade(true);

            selectAVirtueTMP.gameObject.SetActive(false);
		}

        /// <summary>
        /// Builds the grid's first cell from the same empty-slot rune construction
        /// PopulateCorruptionMeter uses, bound to the selected slot.
        /// </summary>
        private ZoomableInstance InitializeAndGetEmptyAction()
        {
            RuneInstanceVirtuesPanel runeInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(runeInstanceVirtuesPanelPrefab.name, contentTransform).GetComponent<RuneInstanceVirtuesPanel>();

            Rune emptyActionRune = new Rune("", -2, emptyVirtueSlotAction, currentSelectedSlotIndex);
            runeInstance.Initialize(emptyActionRune, runesPanel, false, true);

            ZoomableInstance zoomableInstance = runeInstance.GetComponent<ZoomableInstance>();

            // We use InvokeAfterFrame here, because after we grab a runeInstance from the pool, its localPosition is reset. To get rid of this problem,
            // we need to do InvokeAfterFrame() and THEN set its localPosition, because then the problem of the localPosition reset will no longer be present
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                runeInstance.SetEnabledPosition(runeInstance.transform.localPosition);
				runeInstance.OnToggleActionButton(true);
            });

			return zoomableInstance;
		}

        /// <summary>
        /// Returns the current meter instances to storage first, then resets hearts to the
        /// character's starting hearts. Null input gives seven placeholders. Otherwise, entries
        /// without a BattleAction are replaced in the caller's array by placeholders carrying their
        /// slot index i.
        /// </summary>
        private void PopulateCorruptionMeter(Rune[] runes = null)
        {
			StoreCorruptionMeter();

			Character currentCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
			ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts = currentCharacter.StartingHearts;
			ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts = currentCharacter.StartingHearts;

			playerHearts.ShowMaxPlayerHeart();

			if (runes == null)
            {
                Rune[] virtuesRunes = new Rune[7];
                for (int i = 0; i < virtuesRunes.Length; i++)
                {
                    virtuesRunes[i] = new Rune("", -2, emptyVirtueSlotAction, i);
                }

                runesPanelInitializer.Initialize(virtuesRunes);
            }
			else
			{
                for (int i = 0; i < runes.Length; i++)
                {
                    if (runes[i].BattleAction == null)
                        runes[i] = new Rune("", -2, emptyVirtueSlotAction, i);
                }

				runesPanelInitializer.Initialize(runes);
			}

			// For each non-null instance, hides the slot sprite, records its position, enables its
			// button and captures its face colours for later restoring.
			originalVirtueColorsList.Clear();

            List<RuneInstance> runeInstanceList = runesPanel.runeInstances;
			for (int i = 0; i < runeInstanceList.Count; i++)
			{
				RuneInstance runeInstance = runeInstanceList[i];
				if (runeInstance != null)
				{
                    runesPanel.ToggleRuneSlotSprite(false, i);
					runeInstance.SetEnabledPosition(runeInstanceList[i].gameObject.transform.localPosition);
				    runeInstance.OnToggleActionButton(true);

                    Color originalActionImageColor = runeInstance.ActionFaceInstance2D.ActionImage.color;
                    Color originalActionValueColor = runeInstance.ActionFaceInstance2D.ActionValue.color;

                    originalVirtueColorsList.Add(new OriginalVirtueColor(originalActionImageColor, originalActionValueColor));
				}
			}

            InitializeCorruptionMeterList();
		}

        /// <summary>
        /// Walks runeInstances backwards and skips nulls, so [A,null,C] gives [C,A]. Index 0 is
        /// therefore the last slot, and right moves toward lower slot numbers.
        /// </summary>
        protected void InitializeCorruptionMeterList()
        {
			List<RuneInstance> runeInstanceList = runesPanel.runeInstances;

            corruptionMeterZoomableInstanceList.Clear();

            for (int i = runeInstanceList.Count - 1; i >= 0; i--)
            {
                if (runeInstanceList[i] != null)
                {
                    corruptionMeterZoomableInstanceList.Add(runeInstanceList[i]);
                }
            }
		}

        /// <summary>
        /// Maps the row to a scrollbar value: 1 for the top row and 0 for the last. With 5 rows,
        /// row 2 gives 1 - 2/4 = 0.5. With no rows, 0 / -1 gives 1.
        /// </summary>
        private void ChangeActionsActiveScrollBarValue()
        {
            float newScrollValue = 1 - (float)currentActionLineIndex / (actionsZoomableListList.Count - 1);

			if (tweenerNavigation != null)
			{
				tweenerNavigation.Kill();

				tweenerNavigation = null;
			}

			tweenerNavigation = DOTween.To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue, SCROLL_SPEED_DURATION)
                .OnComplete(() =>
                {
					// Snaps to the exact target, then highlights the current cell only if focus is
					// still on a non-empty grid.
					activeScrollbar.value = newScrollValue;
                    if (currentState == StateEnum.Actions && actionsZoomableListList.Count > 0)
                        actionsZoomableListList[currentActionLineIndex][currentActionElementIndex].OnMouseOver();

					tweenerNavigation = null;
				});
		}

		/// <summary>
		/// Reads childCount once and stores child 0 that many times. This empties contentTransform
		/// only if each StoreObject call moves its object out from under it.
		/// </summary>
		private void StoreActions()
		{
			int runeInstanceCount = contentTransform.childCount;
			for (int i = 0; i < runeInstanceCount; i++)
			{
				ReferenceSingleton<PoolHandler>.Instance.StoreObject(contentTransform.GetChild(0).gameObject);
			}
		}

        /// <summary>
        /// Disables each occupied slot sprite before RunesPanelInitializer takes the instances
        /// back.
        /// </summary>
        public void StoreCorruptionMeter()
        {
			List<RuneInstance> runeInstanceList = runesPanel.runeInstances;
			for (int i = 0; i < runeInstanceList.Count; i++)
			{
				if (runeInstanceList[i] != null)
				{
                    runesPanel.DisableRuneSlotSprite(i);
				}
			}

			runesPanelInitializer.StorageRuneInstances();
		}

		/// <summary>
		/// Picking the selected slot again closes the grid and restores every slot's colours. Meter
		/// runes carry their slot index from construction, which is what the comparison relies on.
		/// </summary>
		public void SelectVirtueOnCorruptionMeter(Rune rune)
        {
			if (currentSelectedSlotIndex == rune.index)
			{
                HideActions();

				List<RuneInstance> runeInstanceList = runesPanelInitializer.RuneInstances;
				for (int i = 0; i < runeInstanceList.Count; i++)
				{
					ActionFaceInstance2D actionFaceInstance2D = runeInstanceList[i].ActionFaceInstance2D;

					actionFaceInstance2D.ActionImage.color = originalVirtueColorsList[i].ActionImageColor;
					actionFaceInstance2D.ActionValue.color = originalVirtueColorsList[i].ActionValueColor;
				}

				return;
			}

            currentSelectedSlotIndex = rune.index;

            // Old candidates go back to the pool before new ones are taken, so cells from another
            // slot do not stay in the grid.
            StoreActions();
            PopulateActions();
            
			List<RuneInstance> runeInstances = runesPanelInitializer.RuneInstances;
			for (int i = 0; i < runeInstances.Count; i++)
			{
                RuneInstance runeInstance = runeInstances[i];

                ActionFaceInstance2D actionFaceInstance2D = runeInstance.ActionFaceInstance2D;

			    if (runeInstance.Rune.index == currentSelectedSlotIndex)
			    {
                    actionFaceInstance2D.ActionImage.color = originalVirtueColorsList[i].ActionImageColor;
                    actionFaceInstance2D.ActionValue.color = originalVirtueColorsList[i].ActionValueColor;
			    }
			    else
			    {
                    // Three-argument Color gives alpha 1, so the other slots are dimmed but not
                    // transparent.
                    actionFaceInstance2D.ActionImage.color = new Color(0.35f, 0.35f, 0.35f);
                    actionFaceInstance2D.ActionValue.color = new Color(0.2f, 0.2f, 0.2f);
			    }
			}
		}

        /// <summary>
        /// State resets at once, but the cells are stored only after the fade finishes, so they
        /// stay visible while fading.
        /// </summary>
        private void HideActions()
        {
            currentSelectedSlotIndex = -1;
            actionsZoomableListList.Clear();
            currentActionElementIndex = 0;
            currentActionLineIndex = 0;

            selectActionsVerticalLayoutTransform.Fade(false, () =>
            {
                StoreActions();

                selectAVirtueTMP.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Replaces the rune in the selected slot and records its new colours. Later restores and
        /// greying then keep the chosen look. currentSelectedSlotIndex must not be -1.
        /// </summary>
        public void SelectActionState(Rune rune)
        {
            RuneInstance runeInstance = runesPanelInitializer.RuneInstances[currentSelectedSlotIndex];

            runeInstance.Initialize(rune, runesPanel, false);
            runeInstance.SetEnabledPosition(runeInstance.transform.localPosition);
            runeInstance.OnToggleActionButton(true);

			originalVirtueColorsList[currentSelectedSlotIndex].ActionImageColor = runeInstance.ActionFaceInstance2D.ActionImage.color;
			originalVirtueColorsList[currentSelectedSlotIndex].ActionValueColor = runeInstance.ActionFaceInstance2D.ActionValue.color;
        }

        /// <summary>
        /// Writes one entry per meter instance, in order. The empty action is saved as a null name,
        /// which LoadVirtues turns back into no action.
        /// </summary>
        private void SaveVirtues()
        {
			List<RuneInstance> runeInstanceList = runesPanel.runeInstances;

            RuneSaves runeSaves = new RuneSaves();
            for (int i = 0; i < runeInstanceList.Count; i++)
            {
                Rune rune = runeInstanceList[i].Rune;

                runeSaves.RuneActionFaceSaves.Add(new RuneActionFaceSave(rune.FaceName,
                                                                            rune.BattleAction == emptyVirtueSlotAction ? null : rune.BattleAction.name, 
                                                                                                                        rune.ActionValue));
            }

            saveSystem.SaveVirtuesRunCustomization(runeSaves, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }

        /// <summary>
        /// Returns null when no key exists or the list is empty; PopulateCorruptionMeter then
        /// builds seven placeholders.
        /// </summary>
        private Rune[] LoadVirtues()
        {
            string characterName = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName;
            if (!saveSystem.HasVirtuesRunCustomizationSaveKey(characterName))
                return null;

            List<RuneActionFaceSave> runeActionFaceSaveList = saveSystem.LoadVirtuesRunCustomization(characterName).RuneActionFaceSaves;
            if (runeActionFaceSaveList.Count == 0)
                return null;

            // Sized to the saved entry count, up to the seven slots, so every slot is filled from
            // the save.
            Rune[] runes = new Rune[Mathf.Min(runeActionFaceSaveList.Count, 7)];

            for (int i = 0; i < runes.Length; i++)
            {
                RuneActionFaceSave runeActionFaceSave = runeActionFaceSaveList[i];

                // A null name gives a null action, which PopulateCorruptionMeter replaces with a
                // placeholder.
                BattleAction battleAction = runeActionFaceSave.BattleActionName == null ? null : battleActionsList.GetBattleAction(runeActionFaceSave.BattleActionName);

                Rune rune = new Rune(runeActionFaceSave.FaceName, runeActionFaceSave.ActionValue, battleAction, i, null);
                runes[i] = rune;
            }

            return runes;
        }

        /// <summary>
        /// Resets the grid with an instant fade, returns leftover cells to the pool and rebuilds
        /// the meter from the save. With a joystick, focus starts on meter index 0 and the
        /// scrollbar goes to the top, since the empty grid gives value 1.
        /// </summary>
        public void OnShowVirtuesPanel()
        {
			canvas.enabled = true;

            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
				isOnVirtuesPanel = true;
			});
            
			currentSelectedSlotIndex = -1;
            selectActionsVerticalLayoutTransform.Fade(false, null, 0f);
            actionsZoomableListList.Clear();

            selectAVirtueTMP.gameObject.SetActive(true);
            currentActionElementIndex = 0;
            currentActionLineIndex = 0;
			StoreActions();

            Rune[] virtueRunes = LoadVirtues();
			PopulateCorruptionMeter(virtueRunes);

            if (!inputManager.IsJoystickBeingUsed)
                return;

            currentVirtueIndex = 0;
			ChangeState(StateEnum.CorruptionMeter);

            ChangeActionsActiveScrollBarValue();
		}

        /// <summary>
        /// Saves when any slot holds an action other than the empty one, otherwise deletes the
        /// character's key. With a mouse, the meter instances are stored; with a joystick, only the
        /// highlight is cleared.
        /// </summary>
        public void OnHideVirtuesPanel()
        {
			canvas.enabled = false;
			isOnVirtuesPanel = false;

            // First, we validate if all slots are empty. If true, delete save key. Otherwise, save virtues
            bool hasSomeSlotWithoutEmptyVirtue = false;

            List<RuneInstance> runeInstanceList = runesPanelInitializer.RuneInstances;
			for (int i = 0; i < runeInstanceList.Count; i++)
            {
                if (runeInstanceList[i].Rune.BattleAction != emptyVirtueSlotAction)
                {
                    hasSomeSlotWithoutEmptyVirtue = true;
                    break;
                }
			}

            // The virtues will be saved
            if (hasSomeSlotWithoutEmptyVirtue)
            {
                SaveVirtues();
            }
            // Otherwise, the save key will be deleted (if it exists)
            else
            {
                if (saveSystem.HasVirtuesRunCustomizationSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName))
                    saveSystem.DeleteVirtuesRunCustomizationSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
            }

            if (!inputManager.IsJoystickBeingUsed)
            {
				StoreCorruptionMeter();
				return;
            }

            currentZoomableInstance.OnMouseExit();
        }

        /// <summary>
        /// Does nothing unless the panel is open. It always drops the highlight, and when a
        /// joystick is now in use, refocuses meter index 0.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
			if (!isOnVirtuesPanel)
				return;

			if (currentZoomableInstance != null)
            	currentZoomableInstance.OnMouseExit();

            if (!inputManager.IsJoystickBeingUsed)
                return;

            currentVirtueIndex = 0;
            ChangeState(StateEnum.CorruptionMeter);
        }

        /// <summary>
        /// Ignored when no slot is selected. Otherwise the slot's instance is rebuilt with a random
        /// virtue for that slot.
        /// </summary>
        public void OnRandomizeSelectedSlotButtonPressed()
        {
            if (currentSelectedSlotIndex == -1)
                return;

			RuneInstance runeInstance = runesPanelInitializer.RuneInstances[currentSelectedSlotIndex];

			runeInstance.Initialize(randomVirtuesPool.GetRandomVirtue(currentSelectedSlotIndex), runesPanel, false);
			runeInstance.SetEnabledPosition(runeInstance.transform.localPosition);
			runeInstance.OnToggleActionButton(true);
        }

        /// <summary>
        /// Closes the grid, then fills the meter with a random set. Entries without an action
        /// become placeholders.
        /// </summary>
        public void OnRandomizeSetButtonPressed()
        {
            HideActions();

			PopulateCorruptionMeter(randomVirtuesPool.GetRandomVirtues(null));
        }


        /// <summary>
        /// Closes the grid, resets the meter to seven placeholders and deletes the character's
        /// saved virtues.
        /// </summary>
        public void OnClearSlotsButtonPressed()
        {
			HideActions();

			PopulateCorruptionMeter(null);

			saveSystem.DeleteVirtuesRunCustomizationSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }
    }
}
