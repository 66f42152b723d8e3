/*
 * Base options menu: it initializes the settings panel on Start and fades the options panel in
 * when the options button is pressed. Subclasses override the virtual button and escape hooks.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;

namespace Astrea {
	public class OptionsCanvas : MonoBehaviour {
		[SerializeField, Header("Components")] protected GameObject optionsPanel;
		[SerializeField] private SettingsPanel settingsPanel;
		[SerializeField] protected FadeCanvasGroup fadeCanvasGroup;

		/// <summary>
		/// SettingsPanel.Initialize runs in Start, after all Awake calls.
		/// </summary>
		private void Start()
		{
			settingsPanel.Initialize();
		}

		public virtual void OnOptionsButtonPressed()
		{
			ToggleOptionsPanel(true);
		}

		private void ToggleOptionsPanel(bool toggle, Action action = null)
		{
			fadeCanvasGroup.Fade(toggle, action);
		}

		/// <summary>
		/// The base version does nothing on escape. Subclasses supply the behavior.
		/// </summary>
		public virtual void OnEscapePressListener()
		{
			
		}
	}

}
