/*
 * Lets the controller move focus through the upper HUD, which has two lists. The left list holds
 * run modifiers, up to two difficulty markers and then blessings in rows of totalBlessingByLine;
 * the right list is a plain row. Focus is kept in two indices; -1 in both means the HUD has no
 * focus and the current BaseJoystickInput owns the highlight. Initialize fills the lists and
 * counts that Execute and the movement methods use. Panel flags set from outside make Execute
 * return early. The glyph events are raised with false while the HUD has focus and with true when
 * it gives focus back.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
		public class UpperHUDJoystickInput : MonoBehaviour
		{
		[ShowNonSerializedField]
		int upperHUDNavigationLeftIndex = -1;
		[ShowNonSerializedField]
		int upperHUDNavigationRightIndex = -1;

		[ShowNonSerializedField]
		bool joystickInteraction = true;

		[Header("Event")]
		[SerializeField]
		BoolEvent OnToggleUpperHUDJoystickGlyph = default;

		[SerializeField]
		BoolEvent OnToggleShopRewardGlyphs = default;
		[SerializeField]
		BoolEvent OnToggleSwitchBetweenDiceCompanionButtonGlyphs = default;

		public BoolEvent OnToggleUpperHUDJoystickGlyphEvent => OnToggleUpperHUDJoystickGlyph;

		/// <summary>
		/// Blessings per row in the left list; the row arithmetic below depends on this width.
		/// </summary>
		const int totalBlessingByLine = 12;

		/// <summary>
		/// 0, 1 or 2: one each for the anomaly level and the heart when they are active in the
		/// current run.
		/// </summary>
		int totalDifficulties;

		/// <summary>
		/// If the value is bigger than this, it is not a difficulty index.
		/// </summary>
		int maxIndexDifficulty;
		/// <summary>
		/// Active run modifiers, capped so that any count above 4 becomes 5.
		/// </summary>
		int modifiersCount;

		public int TotalBlessingByLine => totalBlessingByLine;

		public List<ZoomableInstance> leftUpperHUDHorizontalZoomableInstanceList;
		public List<ZoomableInstance> rightUpperHUDHorizontalZoomableInstanceList;

		/// <summary>
		/// Flags from panels. INTERNAL USE: Control flags.
		/// </summary>
		[ShowNonSerializedField]
		bool dicePoolPanelOn = false;
		public void SetUpperHUDNavigationRightIndex(int value) => upperHUDNavigationRightIndex = value;

		[ShowNonSerializedField]
		bool previewOn = false;

		[ShowNonSerializedField]
		bool companionPreviewOn = false;

		[ShowNonSerializedField]
		bool mapOn = false;

		[ShowNonSerializedField]
		bool heartPreviewOn = false;

		[ShowNonSerializedField]
		bool modifiersPanelOn = false;

		public int UpperHUDNavigationRightIndex => upperHUDNavigationRightIndex;

		ZoomableInstance currentZoomableInstanceUpperHUD => GetCurrentZoomableInstanceUpperHUD();

		public BaseJoystickInput baseJoystickInput;

		/// <summary>
		/// Saved from baseJoystickInput when Initialize runs with map true, so
		/// SetPreviouslyBaseJoystickInput can restore the input used before the map.
		/// </summary>
		public BaseJoystickInput previouslyBaseJoystickInput;

		public void SetDicePoolPanelOn(bool value) => dicePoolPanelOn = value;
		public void SetPreviewOn(bool value) => previewOn = value;
		public void SetCompanionPreviewOn(bool value) => companionPreviewOn = value;
		public bool MapOn => mapOn;
        public void SetMapOn(bool value) => mapOn = value;
        public void SetHeartPreviewOn(bool value) => heartPreviewOn = value;
        public void SetModifiersPanelOn(bool value) => modifiersPanelOn = value;

		public void SetJoystickInteraction(bool value)
		{
			joystickInteraction = value;
		}

        public void SetPreviouslyBaseJoystickInput()
        {
			baseJoystickInput = previouslyBaseJoystickInput;
		}


		public void RegisterPreviouslyBaseJoystickInput()
		{
			previouslyBaseJoystickInput = baseJoystickInput;
		}


		InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

		public void Initialize(BaseJoystickInput baseJoystickInput, bool map = false)
		{
			if (map)
			{
				SetJoystickInteraction(true);
				// Runs before baseJoystickInput is replaced below, so the saved value is the
				// earlier input.
				RegisterPreviouslyBaseJoystickInput();
			}

			int modifiersCountReference = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers.Count;

			modifiersCount = modifiersCountReference;
			// E.g. 7 modifiers count as 5; with 2 difficulties maxIndexDifficulty is then 6 and
			// blessings start at 7. With no modifiers or difficulties it is -1 and blessings start
			// at 0.
			if (modifiersCount > 4)
			{
				modifiersCount = 5;
			}

			totalDifficulties =
			(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevelActive ? 1 : 0) +
			(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled ? 1 : 0);

			maxIndexDifficulty = modifiersCount + totalDifficulties - 1;

			leftUpperHUDHorizontalZoomableInstanceList.Clear();
			rightUpperHUDHorizontalZoomableInstanceList.Clear();

			leftUpperHUDHorizontalZoomableInstanceList = inputManager.GetLeftUpperHUDHorizontalList();
			rightUpperHUDHorizontalZoomableInstanceList = inputManager.GetRightUpperHUDHorizontalList();

			this.baseJoystickInput = baseJoystickInput;

			ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(true);

			// Each Initialize starts with nothing focused; the shoulder buttons in Execute then
			// enter the HUD.
			upperHUDNavigationLeftIndex = -1;
			upperHUDNavigationRightIndex = -1;
			SetDicePoolPanelOn(false);
			SetCompanionPreviewOn(false);
			mapOn = map;

			OnToggleUpperHUDJoystickGlyph.Raise(true);

			enabled = true;
		}

		/// <summary>
		/// Should Allow Exit Current State. Return false if allow to do action on current state.
		/// </summary>
		public bool Execute()
		{
			if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
			{
				return true;
			}

			if (!inputManager.IsJoystickInteractionEnabled)
            {
				return true;
            }

			// With this input switched off locally, false leaves the input to the current state.
			if (!joystickInteraction)
			{
				return false;
			}

			// These checks run in order before any HUD navigation is read. An open heart,
			// modifiers, companion or dice pool panel returns true, while previewOn returns false.
			if (heartPreviewOn)
			{
				return true;
			}

			if (modifiersPanelOn)
			{
				return true;
			}

			if (companionPreviewOn)
			{
				return true;
			}

			if (previewOn)
			{
				return false;
			}

			if (dicePoolPanelOn)
			{
				return true;
			}

			if (upperHUDNavigationLeftIndex != -1) //The HUD upper left is focused.
			{
				if (inputManager.GetSelectButtonUp())
				{
					// Only MouseOverButtons items can be clicked. For other items select does
					// nothing, but still returns true.
					if (currentZoomableInstanceUpperHUD is MouseOverButtons)
					{
						(currentZoomableInstanceUpperHUD as MouseOverButtons).ClickButton();
					}

					return true;
				}
				else if (inputManager.GetCancelButtonUp())
				{
					CancelUpperHUDNavigationGoToNormalNavigation();

					return true;
				}
				else if (inputManager.GetRightShoulderButtonUp())
				{
					// Right shoulder jumps from the left list to the first right item; the old
					// item is unhovered before the index changes.
					currentZoomableInstanceUpperHUD.OnMouseExit();

					upperHUDNavigationLeftIndex = -1;

					upperHUDNavigationRightIndex = 0;

					currentZoomableInstanceUpperHUD.OnMouseOver();

					return true;
				}

				UpperHUDNavigationInput(true);

				return true;
			}

			if (upperHUDNavigationRightIndex != -1)
			{
				if (inputManager.GetSelectButtonUp())
				{
					if (currentZoomableInstanceUpperHUD is MouseOverButtons)
					{
						(currentZoomableInstanceUpperHUD as MouseOverButtons).ClickButton();
					}

					return true;
				}
				else if (inputManager.GetCancelButtonUp())
				{
					CancelUpperHUDNavigationGoToNormalNavigation();
					return true;
				}
				else if (inputManager.GetLeftShoulderButtonUp())
				{
					// With an empty left list, focus stays where it is.
					if (leftUpperHUDHorizontalZoomableInstanceList.Count > 0)
					{
						currentZoomableInstanceUpperHUD.OnMouseExit();

						upperHUDNavigationRightIndex = -1;

						upperHUDNavigationLeftIndex = GetUpperHUDLeftFirstOmenIfNoOmenGetDifficulty();

						currentZoomableInstanceUpperHUD.OnMouseOver();
					}

					return true;
				}

				UpperHUDNavigationInput(false);

				return true;
			}

			// With no HUD focus, the shoulder buttons enter the HUD; the left one only works if
			// the left list has items.
			if (inputManager.GetLeftShoulderButtonUp() && leftUpperHUDHorizontalZoomableInstanceList.Count > 0)
			{
				GoToUpperHUDLeftFirstItem();

				return true;
			}
			else if (inputManager.GetRightShoulderButtonUp())
			{
				GoToUpperHUDRightFirstItem();
				return true;
			}

			return false;
		}
		
		void GoToUpperHUDLeftFirstItem()
		{
			upperHUDNavigationLeftIndex = GetUpperHUDLeftFirstOmenIfNoOmenGetDifficulty();

			GoToUpperHUDSetup();
		}

		/// <summary>
		/// Returns the index just past the modifiers and difficulty markers if the left list is
		/// long enough to hold an item there, otherwise 0. E.g. anomaly and heart active with 3
		/// modifiers: returns 5 when the list has at least 6 items.
		/// </summary>
		int GetUpperHUDLeftFirstOmenIfNoOmenGetDifficulty()
        {
			bool anomalyLevelActive = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevelActive;
			bool astreaHeart = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled;

			var currentRunModifiersActive = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers;

			int currentRunModifiersActiveCount = currentRunModifiersActive.Count;

			// Same cap as modifiersCount in Initialize, so both count the same items.
			if (currentRunModifiersActive.Count > 4)
			{
				currentRunModifiersActiveCount = 5;
			}

			if (anomalyLevelActive && astreaHeart)
			{
				if (leftUpperHUDHorizontalZoomableInstanceList.Count >= 3 + currentRunModifiersActiveCount)
				{
					return 2 + currentRunModifiersActiveCount;
				}
			}
			else if (anomalyLevelActive || astreaHeart)
			{
				if (leftUpperHUDHorizontalZoomableInstanceList.Count >= 2 + currentRunModifiersActiveCount)
				{
					return 1 + currentRunModifiersActiveCount;
				}
			}
			else if (leftUpperHUDHorizontalZoomableInstanceList.Count >= 1 + currentRunModifiersActiveCount)
			{
				return currentRunModifiersActiveCount;
			}

			return 0;
		}

		/// <summary>
		/// Falls back to the right list when the left one is empty.
		/// </summary>
		public void TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight()
		{
			if (leftUpperHUDHorizontalZoomableInstanceList.Count > 0)
			{
				GoToUpperHUDLeftFirstItem();
				return;
			}

			GoToUpperHUDRightFirstItem();
		}

		public void GoToUpperHUDRightFirstItem()
		{
			upperHUDNavigationRightIndex = 0;

			GoToUpperHUDSetup();
		}

		void GoToUpperHUDSetup()
		{
			// The HUD item is hovered and the base input's highlight is released, so only one item
			// looks focused.
			currentZoomableInstanceUpperHUD.OnMouseOver();

			baseJoystickInput.CurrentZoomableInstanceOnMouseOverExit(false);

			OnToggleShopRewardGlyphs.Raise(false);

			OnToggleSwitchBetweenDiceCompanionButtonGlyphs.Raise(false);
		}
		void UpperHUDNavigationInput(bool left)
		{
			if (left)
			{
				LeftUpperHUDNavigationMovement();
			}
			else
			{
				RightUpperHUDNavigationMovement();
			}
		}

		void LeftUpperHUDNavigationMovement()
		{
			bool horizontal = false;
			int intent = 0;

			if (inputManager.GetVerticalAxisUp())
			{
				horizontal = false;
				intent = 1;
			}
			else if (inputManager.GetVerticalAxisDown())
			{
				horizontal = false;
				intent = -1;
			}
			else if (inputManager.GetHorizontalAxisLeft())
			{
				horizontal = true;

				intent = -1;
			}
			else if (inputManager.GetHorizontalAxisRight())
			{
				horizontal = true;
				intent = 1;
			}

			if (intent == 0)
			{
				return;
			}

			// The old item is unhovered before the index changes, and the new one is hovered at
			// the end. With intent 0 neither happens.
			currentZoomableInstanceUpperHUD.OnMouseExit();

			// Blessing area: indices after the modifiers and difficulty markers.
			if (upperHUDNavigationLeftIndex > maxIndexDifficulty && upperHUDNavigationLeftIndex < leftUpperHUDHorizontalZoomableInstanceList.Count)
			{
				//0 - 11 | 12 - 23 | 24 - 35

				if (horizontal)
				{
					//Left Horizontal
					if (intent > 0)
					{
						// This is the 1-based position among the blessings. E.g. with 3 modifiers
						// and difficulties, index 14 gives 12, the end of the first row, so Right
						// jumps to the right list; the last item does the same.
						int horizontalIndex = upperHUDNavigationLeftIndex - totalDifficulties - modifiersCount + 1;
						//The ones that are divisible by numTotalBlessingsByLine. [12,24,36,...]

						if ((horizontalIndex % totalBlessingByLine == 0) || (upperHUDNavigationLeftIndex == leftUpperHUDHorizontalZoomableInstanceList.Count - 1))
						{
							upperHUDNavigationLeftIndex = -1;
							upperHUDNavigationRightIndex = 0;
						}
						else
						{
							upperHUDNavigationLeftIndex += intent;
						}
					}
					//Left Horizontal NevatigyIntent
					else
					{
						//0 - 11 | 12 - 23 | 24 - 35

						int horizontalIndex = upperHUDNavigationLeftIndex - totalDifficulties - modifiersCount + 1;

						// The first blessing of each row jumps left to the last modifier or
						// difficulty marker. E.g. position 13: divisionNumber 1, modulus 13, 13 %
						// 13 = 0, jump. Position 25: modulus 25, jump. Position 1 matches the
						// second test. Position 5: 5 % 13 is not 0, so it steps left.
						int divisionNumber = horizontalIndex / totalBlessingByLine;

						if (divisionNumber == 0)
						{
							divisionNumber = 1;
						}
						//1 -> 13 => Note: If count in horizontalIndex is 13, remove difficulties from index.
						//2 -> 25
						//3 -> 37

						int horizontalIndexModify = totalBlessingByLine * divisionNumber + 1;

						//The ones that are divisible by numTotalBlessings all from the left are 12 to -1.

						if ((horizontalIndex % horizontalIndexModify == 0) || (horizontalIndex - 1) == 0)
						{
							// Without modifiers or difficulties there is nothing further left, so
							// the index stays.
							if (totalDifficulties + modifiersCount > 0)
							{
								upperHUDNavigationLeftIndex = maxIndexDifficulty;
							}
						}
						else
						{
							upperHUDNavigationLeftIndex += intent;
						}
					}
				}
				else //Left Vertical
				{
					//Down Vertical
					if (intent > 0)
					{
						// Stick up (intent 1) moves back one row, unless that would land on a
						// modifier or difficulty marker.
						if (upperHUDNavigationLeftIndex - totalBlessingByLine > maxIndexDifficulty)
						{
							upperHUDNavigationLeftIndex -= totalBlessingByLine;
						}
					}
					//Up Vertical
					else
					{
						//What is the count of left from the first one. -> 37.
						//What is the last index -> 38.

						//from n to n - 1
						//(38 - 1) (37 - 36) (35 - 34).
						//so basically the modulo should be the count - 36.

						if (upperHUDNavigationLeftIndex + totalBlessingByLine >= leftUpperHUDHorizontalZoomableInstanceList.Count)
						{
							// The loop keeps the largest maxIndexDifficulty + 13k below the list
							// count. E.g. maxIndexDifficulty 2 and 30 items: 2, 15, 28, so 28.
							// From index 25 the stick goes to 29; from 28 or above it leaves the
							// HUD.
							int scaledLastItemIndex = 0;

							for (int i = maxIndexDifficulty; i < leftUpperHUDHorizontalZoomableInstanceList.Count; i += totalBlessingByLine + 1)
							{
								scaledLastItemIndex = i;
							}

							if (upperHUDNavigationLeftIndex >= scaledLastItemIndex)
							{
								CancelUpperHUDNavigationGoToNormalNavigation();
								return;
							}
							else
							{
								upperHUDNavigationLeftIndex = leftUpperHUDHorizontalZoomableInstanceList.Count - 1;
							}
						}
						else
						{
							// Stick down moves forward one row when that index is still inside the
							// list.
							upperHUDNavigationLeftIndex += totalBlessingByLine;
						}
					}
				}
			}
			else
			{
				if (horizontal)
				{
					if (intent > 0)
					{
						// Right from a modifier or difficulty marker goes to the first blessing,
						// or to the right list if there are none. Left does nothing in this area.
						if (leftUpperHUDHorizontalZoomableInstanceList.Count - (totalDifficulties + modifiersCount) > 0)
						{
							upperHUDNavigationLeftIndex = totalDifficulties + modifiersCount;
						}
						else
						{
							upperHUDNavigationLeftIndex = -1;
							upperHUDNavigationRightIndex = 0;
						}
					}
				}
				else
				{
					// Stick up (+1) and down (-1) step one item at a time through the modifiers
					// and difficulty markers.
					upperHUDNavigationLeftIndex += intent;

					if (upperHUDNavigationLeftIndex <= -1)
					{
						// Set to 0 so the cancel below still finds an item to unhover; the cancel
						// then sets it back to -1.
						upperHUDNavigationLeftIndex = 0;
						CancelUpperHUDNavigationGoToNormalNavigation();
						return;
					}

					if (upperHUDNavigationLeftIndex >= leftUpperHUDHorizontalZoomableInstanceList.Count)
					{
						// Going past the last item moves focus to the first right item.
						upperHUDNavigationLeftIndex = -1;
						upperHUDNavigationRightIndex = 0;
					}
				}
			}

			currentZoomableInstanceUpperHUD.OnMouseOver();
		}

		void RightUpperHUDNavigationMovement()
		{
			// Down cancels the focus and stops here, since no side is focused afterwards.
			if (inputManager.GetVerticalAxisDown())
			{
				CancelUpperHUDNavigationGoToNormalNavigation();
				return;
			}

			int intent = 0;

			if (inputManager.GetHorizontalAxisRight())
			{
				intent = 1;
			}
			else if (inputManager.GetHorizontalAxisLeft())
			{
				intent = -1;
			}

			if (intent == 0)
			{
				return;
			}

			currentZoomableInstanceUpperHUD.OnMouseExit();

			if (intent == -1)
			{
				if (upperHUDNavigationRightIndex == 0)
				{
					if (leftUpperHUDHorizontalZoomableInstanceList.Count > 0)
					{
						upperHUDNavigationRightIndex = -1;

						// E.g. 3 modifiers and difficulties with 20 items is 17 blessings, so
						// focus goes to 14, the end of the first row. With 10 items it goes to 9.
						if (leftUpperHUDHorizontalZoomableInstanceList.Count - totalDifficulties - modifiersCount > totalBlessingByLine)
						{
							upperHUDNavigationLeftIndex = totalDifficulties + modifiersCount + totalBlessingByLine - 1;
						}
						else
						{
							upperHUDNavigationLeftIndex = leftUpperHUDHorizontalZoomableInstanceList.Count - 1;
						}
					}
				}
				else
				{
					upperHUDNavigationRightIndex--;
				}
			}
			else
			{
				// Right stops at the last right item.
				if (upperHUDNavigationRightIndex < this.rightUpperHUDHorizontalZoomableInstanceList.Count - 1)
				{
					upperHUDNavigationRightIndex++;
				}
			}

			currentZoomableInstanceUpperHUD.OnMouseOver();
		}

		public ZoomableInstance GetCurrentZoomableInstanceUpperHUD()
		{
			// The left index wins if both are set. With no HUD focus the result is null, so
			// callers that use it need an index set.
			if (upperHUDNavigationLeftIndex != -1)
			{
				return leftUpperHUDHorizontalZoomableInstanceList[upperHUDNavigationLeftIndex];
			}
			else if (upperHUDNavigationRightIndex != -1)
			{
				return rightUpperHUDHorizontalZoomableInstanceList[upperHUDNavigationRightIndex];
			}
			else
			{
				return null;
			}
		}

		void CancelUpperHUDNavigationGoToNormalNavigation()
		{
			// The reverse of GoToUpperHUDSetup: the base input gets its highlight back, and the
			// glyph events are raised with true.
			currentZoomableInstanceUpperHUD.OnMouseExit();
			baseJoystickInput.CurrentZoomableInstanceOnMouseOverExit();

			upperHUDNavigationLeftIndex = -1;
			upperHUDNavigationRightIndex = -1;

			OnToggleShopRewardGlyphs.Raise(true);
			OnToggleSwitchBetweenDiceCompanionButtonGlyphs.Raise(true);
		}
	}
}
