/*
 * Places and sizes a single on-screen highlight cursor over the ZoomableInstance that currently
 * has focus. MoveToNextZoomableInstance may defer the highlight through a realtime delay held in
 * currentCoroutine. UpdateZoomableInstance redraws at once, and FadeHighlight cancels any pending
 * delay and hides the cursor. HighlightZoomableInstance projects the instance's world position to
 * screen space with the camera matching its CameraEnum, then picks the cursor size and sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GalreNia.Variables;
using GalreNia.Events;

namespace Astrea
{
	public class HighlightCursorCanvas : MonoBehaviour
	{
		#region Components
		[Header("Components")]
		[SerializeField]
		private RectTransform highlightCursorRect = null;
		[SerializeField]
		private Image highlightCursorImage = null;
		#endregion
		#region Sprites
		[Header("Sprites")]
		[SerializeField]
		private Sprite spriteSquareDefault = null;
		[SerializeField]
		private Sprite spriteSquareTinyObjects = null;
		#endregion
		#region Cameras
		[Header("Cameras References")]
		[SerializeField]
		private CameraReference mainCameraReference = null;
		[SerializeField]
		private CameraReference dicePreviewCameraReference = null;
		[SerializeField]
		private CameraReference diceTossingCameraReference = null;
		#endregion
		#region Memento
		private const int DICE_PREVIEW_LAYER = 10;

		/// <summary>
		/// At most one delayed highlight is pending; each new move or fade stops it, and the
		/// callback clears it when it fires.
		/// </summary>
		private Coroutine currentCoroutine = null;
        #endregion

        #region Called by Events
        public void MoveToNextZoomableInstance(ZoomableInstance zoomableInstance)
		{
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }

            // The pending highlight is cancelled before this check, so moving to an ignored
            // instance still drops a delayed highlight for the previous one.
            if (zoomableInstance.IgnoreHighlight)
            {
                return;
            }

            if (zoomableInstance.EnableDelayHighlight)
            {
                currentCoroutine = InvokeAlternatives.InvokeRealtime(this, zoomableInstance.DelayHighlight, () =>
                {
                    HighlightZoomableInstance(zoomableInstance);
                    currentCoroutine = null;
                });
            }
            else if (zoomableInstance.UseActionDescriptionDelay && zoomableInstance.EnableActionDescriptionPanel)
			{
				currentCoroutine = InvokeAlternatives.InvokeRealtime(this, zoomableInstance.TooltipDelayReference.Value, () =>
				 {
					 HighlightZoomableInstance(zoomableInstance);
					 currentCoroutine = null;
				 });
			}
			else
			{
				HighlightZoomableInstance(zoomableInstance);
			}
		}

		/// <summary>
		/// Redraws immediately with no delay and leaves any pending delayed highlight running.
		/// </summary>
		public void UpdateZoomableInstance(ZoomableInstance zoomableInstance)
		{
			if (zoomableInstance.IgnoreHighlight)
			{
				return;
			}

			HighlightZoomableInstance(zoomableInstance);
		}

        private void HighlightZoomableInstance(ZoomableInstance zoomableInstance)
        {
            Camera mainCamera = mainCameraReference.value;
            // A dice camera is used only when the enum matches and its reference is set; otherwise
            // the main camera is used.
            if (zoomableInstance.CameraEnum == CameraEnum.DiceTossing && diceTossingCameraReference.value != null)
            {
                mainCamera = diceTossingCameraReference.value;
            }
            else if (zoomableInstance.CameraEnum == CameraEnum.DicePreview && dicePreviewCameraReference.value != null)
            {
                mainCamera = dicePreviewCameraReference.value;
            }

            highlightCursorRect.gameObject.SetActive(true);
            if (zoomableInstance.EnableCustomHighlightGameObject)
            {
                // ZeroZ is applied before the offset is added, so the z of OffsetHighlightPosition
                // is left as it is.
                highlightCursorRect.position = mainCamera.WorldToScreenPoint(zoomableInstance.CustomHighlightGameObject.transform.position.ZeroZ() + zoomableInstance.OffsetHighlightPosition);
            }
            else
            {
                highlightCursorRect.position = mainCamera.WorldToScreenPoint(zoomableInstance.transform.position.ZeroZ() + zoomableInstance.OffsetHighlightPosition);
            }

            if (zoomableInstance.EnableCustomPixelsPerUnitMultiplier)
            {
                highlightCursorImage.pixelsPerUnitMultiplier = zoomableInstance.CustomPixelsPerUnitMultiplier;
            }
            else
            {
                // Reset to 1 so a custom multiplier from a previous instance does not carry over.
                highlightCursorImage.pixelsPerUnitMultiplier = 1;
            }

            if (zoomableInstance.EnableCustomHighlightSize)
            {
                highlightCursorRect.sizeDelta = zoomableInstance.CustomHighlightSize;
            }
            else
            {
                // Uses the first raycast-targeting Image found, checking the instance itself
                // before its children, and subtracts its raycast padding: sizeDelta (200, 100)
                // with padding (10, 10, 5, 5) gives (180, 90). If no Image is a raycast target,
                // the cursor keeps its previous size.
                Image[] images = zoomableInstance.GetComponentsInChildren<Image>();
                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i].raycastTarget)
                    {
                        highlightCursorRect.sizeDelta = images[i].rectTransform.sizeDelta - new Vector2(images[i].raycastPadding.x + images[i].raycastPadding.y, images[i].raycastPadding.z + images[i].raycastPadding.w);
                        break;
                    }
                }
            }

            // Either side at or below 70 switches to the tiny-object sprite: a 60 by 200 cursor
            // gets spriteSquareTinyObjects, and an 80 by 80 cursor gets the default.
            if (!zoomableInstance.IgnoreChangeIconTinyObject && (highlightCursorRect.sizeDelta.x <= 70 || highlightCursorRect.sizeDelta.y <= 70))
            {
                highlightCursorImage.sprite = spriteSquareTinyObjects;
            }
            else
            {
                highlightCursorImage.sprite = spriteSquareDefault;
            }
        }

        public void FadeHighlight(ZoomableInstance zoomableInstance)
		{
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}
			
			highlightCursorRect.gameObject.SetActive(false);
		}
        #endregion
    }
}
