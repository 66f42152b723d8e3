/*
 * Moves controller focus over a unit's active effects, laid out in rows of
 * effectInstanceAmountPerLine. It hands input to a UnitDetailJoystickInput for the character
 * detail view when one is set. InitializeUnitDetailJoystickInput runs first; EnableInput then
 * resets the position and turns the component on, and DisableInput turns it off. Pushing up from
 * the first row leaves the grid. Focus goes either to a DicePreviewJoystickInput companion, which
 * ends this input, or to the character detail. In the detail view the stick is forwarded there
 * until it is pushed down while effects exist.
 */
using UnityEngine;
using GalreNia.Events;
using NaughtyAttributes;
using Rewired;
namespace Astrea
{
		public class UnitEffectsJoystickInput : BaseJoystickInput
		{
		[Header("Components")]
		[SerializeField] UnitEffects unitEffects;
		[SerializeField] int effectInstanceAmountPerLine = 4;

		[ShowNonSerializedField]
		int currentEffectInstanceIndex = 0;
		[ShowNonSerializedField]
		int currentRowIndex = 0;
		[ShowNonSerializedField]
		bool unitDetailJoystickInputOn = false;


		UnitDetailJoystickInput unitDetailJoystickInput = null;
		bool hasUnitDetailJoystickInput;
		/// <summary>
		/// True when there is something to navigate: at least one effect, or a character detail
		/// view.
		/// </summary>
		public bool UnitHasDetail { get { return unitHasAtLeastOneEffect || hasUnitDetailJoystickInput; } }

		bool unitHasAtLeastOneEffect => unitEffects.activeEffectsList.Count > 0;

		/// <summary>
		/// For Intent Inside Map
		/// </summary>
		public int CurrentEffectInstanceIndex => currentEffectInstanceIndex;

		protected override ZoomableInstance GetCurrentZoomableInstance()
		{
			return unitEffects.activeEffectsList[currentEffectInstanceIndex];
		}

		DicePreviewJoystickInput dicePreviewJoystickInputCompanion = null;
		public DicePreviewJoystickInput DicePreviewJoystickInputCompanion => dicePreviewJoystickInputCompanion;

		/// <summary>
		/// Initial Setup.
		/// </summary>
		public void InitializeUnitDetailJoystickInput(UnitDetailJoystickInput unitDetailJoystickInput)
		{
			this.unitDetailJoystickInput = unitDetailJoystickInput;
			hasUnitDetailJoystickInput = this.unitDetailJoystickInput != null;
		}

		/// <summary>
		/// Must be called any time after InitialSetup to initilize instance.
		/// </summary>
		public void EnableInput(DicePreviewJoystickInput dicePreviewJoystickInputCompanion = null)
		{
			currentEffectInstanceIndex = 0;
			currentRowIndex = 0;
			unitDetailJoystickInputOn = false;
			this.dicePreviewJoystickInputCompanion = dicePreviewJoystickInputCompanion;

			// With a detail view but no effects, focus starts in the detail view, since the grid
			// has nothing to highlight.
			if (hasUnitDetailJoystickInput)
			{
				if (unitHasAtLeastOneEffect)
				{
					CurrentZoomableInstanceOnMouseOverExit();
				}
				else
				{
					unitDetailJoystickInput.GoToCharacterDetail();
					unitDetailJoystickInputOn = true;
				}
			}
			else
			{
				CurrentZoomableInstanceOnMouseOverExit();
			}

			enabled = true;
		}

		void Update()
		{
			if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
			{ return; }

			if (inputManager.GetAxisInput())
			{
				// While the detail view has focus, all stick input goes to it and the grid index
				// is left untouched.
				if (unitDetailJoystickInputOn)
				{

					if (inputManager.GetVerticalAxisDown())
					{
						if (unitHasAtLeastOneEffect)
						{
							unitDetailJoystickInput.DisableCharacterDetail();
							CurrentZoomableInstanceOnMouseOverExit();
							unitDetailJoystickInputOn = false;
						}
						else
						{
							unitDetailJoystickInput.AxisDownInput();
						}
					}
					else if (inputManager.GetVerticalAxisUp())
					{
						unitDetailJoystickInput.AxisUpInput();
					}
					else if (inputManager.GetHorizontalAxisLeft())
					{
						unitDetailJoystickInput.AxisLeftInput();
					}
					else if (inputManager.GetHorizontalAxisRight())
					{
						unitDetailJoystickInput.AxisRightInput();
					}

					return;
				}

				bool update = true;
				// The effect at the current index gets this call with false before the index
				// moves. The default call is made again once the new index is settled, unless
				// update is cleared.
				CurrentZoomableInstanceOnMouseOverExit(false);

				if (inputManager.GetHorizontalAxisLeft())
				{
					currentEffectInstanceIndex--;
				}
				else if (inputManager.GetHorizontalAxisRight())
				{
					currentEffectInstanceIndex++;
				}
				else if (inputManager.GetVerticalAxisDown())
				{
					// Moving down adds one row width, the difference of the row modifiers, and the
					// clamp below pulls it back to the last effect. E.g. 6 effects, 4 per line,
					// index 3: down gives 7, clamped to 5, row 5 / 4 = 1.
					if (currentRowIndex < RowIndexAmount() - 1)
					{
						int lastModifier = GetRowIndexModifier();

						currentRowIndex++;

						currentEffectInstanceIndex += GetRowIndexModifier() - lastModifier;
					}
				}
				else if (inputManager.GetVerticalAxisUp())
				{
					if (currentRowIndex > 0)
					{
						currentRowIndex--;

						// E.g. index 5 on row 1 with 4 per line goes to index 1 on row 0.
						currentEffectInstanceIndex -= effectInstanceAmountPerLine;
					}
					else if (currentRowIndex == 0)
					{
						if (dicePreviewJoystickInputCompanion != null)
						{
							// Passes toggle true to the companion and drops the reference. Update
							// is cleared so the effect is not highlighted again after
							// DisableInput.
							DicePreviewJoystickInputToggleUpdateDicePreview();
							update = false;
							DisableInput();
						}
						else if (hasUnitDetailJoystickInput)
						{
							unitDetailJoystickInput.GoToCharacterDetail();
							unitDetailJoystickInputOn = true;
						}
					}
				}

				if (unitDetailJoystickInputOn == false)
				{
					// Left and right can cross row boundaries, so the row is recomputed from the
					// clamped index. With no effects the clamp yields -1; Max keeps the row at 0,
					// and DisableInput checks for an index of 0 or more.
					currentEffectInstanceIndex = Mathf.Clamp(currentEffectInstanceIndex, 0, unitEffects.activeEffectsList.Count - 1);
					currentRowIndex = Mathf.Max(0, currentEffectInstanceIndex) / effectInstanceAmountPerLine;

					if (update)
					{
						CurrentZoomableInstanceOnMouseOverExit();
					}
				}
			}
		}

		int GetRowIndexModifier()
		{
			return currentRowIndex * effectInstanceAmountPerLine;
		}

		int RowIndexAmount()
		{
			// The result is the integer division rounded up, so 8 effects at 4 per line
			// gives 2 rows, and 0 effects gives 0 rows.
			return (unitEffects.activeEffectsList.Count + effectInstanceAmountPerLine - 1) / effectInstanceAmountPerLine;
		}

		/// <summary>
		/// Disables navigation. Is called when pressing confirm on dice panel. 
		/// Must be called any time after EnableInput to disable instance.
		/// </summary>
		public void DisableInput()
		{
			// Releases whichever side has focus: the detail view or the highlighted effect.
			if (unitDetailJoystickInputOn)
			{
				unitDetailJoystickInput.DisableCharacterDetail();
			}
			else if (currentEffectInstanceIndex >= 0 && unitHasAtLeastOneEffect)
			{
				CurrentZoomableInstanceOnMouseOverExit(false);
			}

			enabled = false;
		}

		/// <summary>
		/// For Intent Inside Map
		/// </summary>
		public void DicePreviewJoystickInputToggleUpdateDicePreview()
		{
			// Afterwards the companion is null, so a later Up on the first row goes to the detail
			// view, or does nothing without one.
			if (dicePreviewJoystickInputCompanion != null)
			{
				dicePreviewJoystickInputCompanion.ToggleUpdateDicePreviewJoystickInput(toggle: true);
			}

			dicePreviewJoystickInputCompanion = null;
		}

		/// <summary>
		/// Called on after Input Manager with common logic for universal things.
		/// Because Update() is overriden on seperated class
		/// </summary>
		public override void OnAfterOptionPressed()
		{
			// The option and resume hooks only touch the highlight when there is an effect to
			// index into.
			if (unitHasAtLeastOneEffect)
			{
				CurrentZoomableInstanceOnMouseOverExit(false);
			}
		}

		/// <summary>
		/// Called on after Input Manager resumer with common logic for universal things.
		/// Because Update() is overriden on seperated class
		/// </summary>
		public override void OnAfterResumePressed()
		{
			if (unitHasAtLeastOneEffect)
			{
				CurrentZoomableInstanceOnMouseOverExit();
			}
		}
	}
}
