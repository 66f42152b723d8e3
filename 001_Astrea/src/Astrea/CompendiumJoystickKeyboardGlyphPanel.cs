/*
 * Shows the compendium's input glyph hints, visible only while a joystick is in use. When a
 * dice/companion switch button is configured, it also swaps that button's hint between two IDs.
 * Start waits for the joystick input module and then one more frame before choosing visibility and
 * filling the panel. Language changes and switch presses refill the glyphs and rebuild the layout
 * one frame later.
 */
using GalreNia;
using NaughtyAttributes;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
	public class CompendiumJoystickKeyboardGlyphPanel : JoystickKeyboardGlyphPanelBase
	{
		#region Components
		[Header("Components")]
		[SerializeField]
		InputStringEnum[] compendiumInputStrings;
		[SerializeField]
		bool enableSwitchBetweenDiceCompanionButton;
		[SerializeField, ShowIf(nameof(enableSwitchBetweenDiceCompanionButton))]
		SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;
		#endregion
		InputManager inputManager => InputManager.Instance;
		#region UnityMethods
		IEnumerator Start()
		{
			// Waits for the joystick input module, then waits one further frame before
			// IsJoystickBeingUsed is read.
			yield return new WaitUntil(() => InputManager.Instance.HasInputModuleForJoystick());
			yield return null;

			if (InputManager.Instance.IsJoystickBeingUsed){
				fadeCanvasGroup.Fade(true);
			}
			else
			{
				fadeCanvasGroup.Fade(false);
			}
			Refresh();
		}
		#endregion
		void Refresh()
		{
			if (enableSwitchBetweenDiceCompanionButton)
			{
				PopulateJoystickKeyboardGlyphPanel(compendiumInputStrings, switchBetweenDiceCompanionButton.ShowDiceID);
			} else
			{
				PopulateJoystickKeyboardGlyphPanel(compendiumInputStrings, "");
			}
		}

		void SwitchBetweenDiceCompanion()
		{
			if (enableSwitchBetweenDiceCompanionButton)
			{
				// While the companion is showing, the hint uses ShowDiceID. Otherwise it uses
				// ShowCompanionID.
				if (switchBetweenDiceCompanionButton.ShowingCompanion)
				{
					PopulateJoystickKeyboardGlyphPanel(compendiumInputStrings, switchBetweenDiceCompanionButton.ShowDiceID);
				} else
				{
					PopulateJoystickKeyboardGlyphPanel(compendiumInputStrings, switchBetweenDiceCompanionButton.ShowCompanionID);
				}
				ForceRebuild();
			}
		}

		void ForceRebuild()
		{
			// The rebuild runs one frame later, after the refilled glyphs are in place, so the
			// frame is sized around the new content.
			InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
			{
				LayoutRebuilder.ForceRebuildLayoutImmediate(glyphsFrameRectTransform);
			});
		}


		#region Event Methods
		/// <summary>
		/// A value of true (mouse in use) fades the panel out, and false fades it in.
		/// </summary>
		public void OnInputChangedToMouseToggleObjects(bool value)
		{
			if (value) fadeCanvasGroup.Fade(false);
			else fadeCanvasGroup.Fade(true);
			
		}

		public void OnLanguageChanged()
		{
			Refresh();
			ForceRebuild();
		}

		public void OnSwitchBetweenDiceCompanionButtonPressed()
		{
			SwitchBetweenDiceCompanion();
		}
		#endregion
	}
}
