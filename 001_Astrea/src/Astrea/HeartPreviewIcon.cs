/*
 * Shows or hides the heart icon. Battle end and death fade it in and make its button clickable,
 * while the hide event fades it out and disables the button. The button's interactable flag serves
 * as the icon's shown state, and both TryOpenCorruptionMeterPanel and IsHeartButtonInteractable
 * read that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
	public class HeartPreviewIcon : MonoBehaviour 
	{
		#region Fields
		[Header("References")]
		[SerializeField] private FadeCanvasGroup fadeCanvasGroup = null;
		[SerializeField] private Button heartButton = null;

		[Header("Componenets")]
		[SerializeField] private TextMeshProUGUI heartCounterText = null;
		#endregion

		public void OnStartEndOfBattleState()
		{
			this.heartButton.interactable = true;
			this.fadeCanvasGroup.Fade( true );
		}

		public void OnHideHeartIcon()
		{
			this.heartButton.interactable = false;
			this.fadeCanvasGroup.Fade( false );
		}

		public void OnStartDeathState()
		{
			this.heartButton.interactable = true;
			this.fadeCanvasGroup.Fade( true );
		}

		public void OnUpdateCurrentHearts( int value )
		{
			// Shows the count exactly as received, with no clamping.
			this.heartCounterText.text = value.ToString();
		}

		public void TryOpenCorruptionMeterPanel()
		{
			// Calls onClick directly, so the panel opens only through the button's own listeners
			// and only while the icon is shown.
			if( this.heartButton.interactable )
				this.heartButton.onClick.Invoke();
		}

		public bool IsHeartButtonInteractable()
		{
			return this.heartButton.interactable;
		}
	}
}
