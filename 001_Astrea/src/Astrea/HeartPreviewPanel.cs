/*
 * Opens and closes the hearts preview. Opening fades the panel in and waits one frame. It then
 * activates the corruption meter, builds the hearts, fills this panel's runes from the runes panel
 * reached through a shared GameObject reference, and hands joystick input and a close shortcut to
 * the InputManager. Closing fades out, disables the rune slot sprites, stores the rune instances
 * and clears the shortcut.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
	public class HeartPreviewPanel : MonoBehaviour
	{
		#region Fields
		[Header("Components")]
		[SerializeField] private PlayerHearts playerHearts = null;
		[SerializeField] private GameObject playerCorruptionMeterCanvas = null;
		[SerializeField] private BattleActions.RunesPanel runesPanel = null;
		[SerializeField] private BattleActions.RunesPanelInitializer runesPanelInitializer = null;
		[SerializeField] private FadeCanvasGroup fadeCanvasGroup = null;
		[SerializeField] private GameObjectReference runesPanelGameObjectReference = null;
		[SerializeField] private Button backButton = null;

		/// <summary>
		/// Set once the open coroutine has filled the panel and cleared by HideVirtues.
		/// OnEscapePress uses it to ignore presses while the preview is closed.
		/// </summary>
		private bool isOpened = false;
		#endregion

		public void OnShowHeartsPreview()
		{
			this.StartCoroutine( this.WaitForFadeThenShowHeartsPreview() );
		}

		private IEnumerator WaitForFadeThenShowHeartsPreview()
		{
			this.fadeCanvasGroup.Fade( true );
			// Waits one frame after the fade starts before the content is filled in.
			yield return null;
			this.isOpened = true;
			this.playerCorruptionMeterCanvas.SetActive( true );
			this.playerHearts.InitializeHearts();
			// Reads the Runes list from the initializer on the referenced object and gives it to
			// this panel's own initializer.
			this.runesPanelInitializer.Initialize( this.runesPanelGameObjectReference.value.GetComponent<BattleActions.RunesPanelInitializer>().Runes );

			var runeInstances = this.runesPanel.runeInstances;

			for ( int i = 0; i < runeInstances.Count; i++)
			{
				BattleActions.RuneInstance runeInstance = runeInstances[i];

				// Empty slots are skipped. The index i still counts them, so the slot sprite index
				// always matches the list position.
				if( runeInstance != null )
				{
					this.runesPanel.ToggleRuneSlotSprite( false, i );
					runeInstance.SetEnabledPosition( runeInstance.gameObject.transform.localPosition );
					runeInstance.OnToggleActionButton( true );
				}
			}

			ReferenceSingleton<InputManager>.Instance.InitializeHeartPreviewJoystickInput( runeInstances );
			// The shortcut goes through OnEscapePress, so it passes the same checks as an Escape
			// press.
			ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = () => this.ShortcutButtonPressedClosePanel();
		}

		private void ShortcutButtonPressedClosePanel()
		{
			this.OnEscapePress();
		}

		public void OnHideHeartsPreview()
		{
			this.fadeCanvasGroup.Fade( false );
			this.HideVirtues();
		}

		private void HideVirtues()
		{
			var runeInstances = this.runesPanel.runeInstances;

			for ( int i = 0; i < runeInstances.Count; i++)
			{
				if( runeInstances[i] != null )
				{
					this.runesPanel.DisableRuneSlotSprite( i );
				}
			}

			this.runesPanelInitializer.StorageRuneInstances();
			this.playerCorruptionMeterCanvas.SetActive( false );
			this.isOpened = false;

			// Clearing the action stops a closed panel from answering the close shortcut.
			ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = null;
		}

		public void OnEscapePress()
		{
			// The back button is clicked only when it is active and the preview is open.
			if( !this.backButton.gameObject.activeSelf )
				return;

			if( !this.isOpened )
				return;

			this.backButton.onClick.Invoke();
		}
	}
}
