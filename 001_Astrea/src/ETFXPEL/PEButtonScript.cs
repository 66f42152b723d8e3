/*
 * Passes pointer hover and clicks on this UI button to the shared UICanvasManager.GlobalAccess
 * instance, tagged with ButtonType so the manager can choose the tooltip or action.
 */
namespace ETFXPEL {
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class PEButtonScript : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler {

		private Button myButton;

		public ButtonTypes ButtonType;

		void Start () {
			myButton = this.gameObject.GetComponent<Button>();
		}

		public void OnPointerEnter (PointerEventData eventData) {
			UICanvasManager.GlobalAccess.MouseOverButton = true;
			UICanvasManager.GlobalAccess.UpdateToolTip(ButtonType);
		}

		public void OnPointerExit (PointerEventData eventData) {
			// Leaving resets the hover flag and clears the tooltip that entering set.
			UICanvasManager.GlobalAccess.MouseOverButton = false;
			UICanvasManager.GlobalAccess.ClearToolTip();
		}

        public void OnButtonClicked()
        {
            UICanvasManager.GlobalAccess.UIButtonClick(ButtonType);
        }

    }
}
