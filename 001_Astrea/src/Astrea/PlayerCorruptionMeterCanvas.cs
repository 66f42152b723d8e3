/*
 * While the dice slot chooser is shown, the corruption meter moves off screen and its hover image
 * is hidden. Both come back when a cast is confirmed or cancelled, and the full corruption
 * animation deactivates the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using GalreNia.Events;

namespace Astrea
{
	public class PlayerCorruptionMeterCanvas : MonoBehaviour 
	{
		#region Fields
		[SerializeField] private Mover mover = null;
		[SerializeField] private Image corruptionMeterHoverImage = null;
		#endregion

		public void OnShowChooseDiceSlotCanvas()
		{
			this.mover.MoveOutOfScreen();
			this.corruptionMeterHoverImage.enabled = false;
		}

		public void OnCastDiceButtonPressed()
		{
			this.mover.MoveBackToPosition();
			this.corruptionMeterHoverImage.enabled = true;
		}

		public void OnCancelDiceTargetCastSpaceInstance()
		{
			this.mover.MoveBackToPosition();
			this.corruptionMeterHoverImage.enabled = true;
		}

		public void OnPlayerCompletelyCorruptedAnimation()
		{
			this.gameObject.SetActive( false );
		}
	}
}
