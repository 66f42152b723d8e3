/*
 * Hover zoom driven only by EventSystem pointer events and explicit joystick calls. The Unity
 * mouse callbacks are overridden to do nothing, and the other four handlers call the base hover
 * methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
	public class ZoomableDicePreview : ZoomableInstance, IPointerEnterHandler, IPointerExitHandler
    {
		#region InputCallbacks
		public override void OnMouseOver() { }

		public override void OnMouseExit() { }

		public void OnMouseOverJoystick() { base.OnMouseOver(); }

        public void OnMouseExitJoystick() {base.OnMouseExit();}

        public void OnPointerEnter(PointerEventData eventData) {base.OnMouseOver();}

        public void OnPointerExit(PointerEventData eventData) {base.OnMouseExit();}
		#endregion
	}
}
