/*
 * Runs the window that hosts the control mapper screen with joystick navigation. Start fades the
 * window in and, one frame later, raises the open event, collects every ZoomableInstance under the
 * content, inactive ones included, and highlights the first when a joystick is in use. Update
 * moves the highlight left or right, clicks the highlighted Button on select and clicks the first
 * element's Button on cancel, all only while a joystick is in use. LockInputTillUp pauses that
 * navigation until input is released or InputManager reports new input. Destroy raises the close
 * event and fades out before running its callback.
 */
using System.Collections.Generic;
using System.Linq;
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class WindowControlMapperManager : MonoBehaviour
    {
        [Header("Content")]
        [SerializeField] private Transform contentTransform;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [Header("Events")]
        [SerializeField] private VoidEvent OnOpenWindowControlMapperManager;
        [SerializeField] private VoidEvent OnCloseWindowControlMapperManager;

        private List<ZoomableInstance> zoomableInstanceList;
        private int currentZoomableIndex;
        private bool isInputLocked;
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        private void Start()
        {
            fadeCanvasGroup.Fade(true);
            currentZoomableIndex = 0;

            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                OnOpenWindowControlMapperManager.Raise();
                zoomableInstanceList = contentTransform.GetComponentsInChildren<ZoomableInstance>(true).ToList();
                Debug.Log("Start WindowControlMapperManager");
                if (inputManager.IsJoystickBeingUsed == false) { return; }
                if (zoomableInstanceList.Count > 0)
                {
                    zoomableInstanceList[0].OnMouseOver();
                }
            });
            // Clears the EventSystem selection right away, before the deferred collection runs.
            EventSystem.current.SetSelectedGameObject(null);
        }

        private void Update()
        {
            // The arrow, Space and Return keys are read only after this check, so they also
            // navigate only while a joystick is in use.
            if (inputManager.IsJoystickBeingUsed == false) { return; }

            // Null until the deferred step in Start has run.
            if (zoomableInstanceList == null) { return; }
            if (zoomableInstanceList.Count == 0) { return; }

            // While locked the frame ends here; the lock clears when no key is held (Input.anyKey
            // false) or when InputManager reports any input.
            if (isInputLocked)
            {
                if (Input.anyKey == false)
                {
                    isInputLocked = false;
                    return;
                }
                else
                {
                    if (inputManager.GetAnyInput())
                    {
                        isInputLocked = false;
                    }
                    return;
                }
            }

            // The index clamps rather than wrapping: with three elements at index 2, Right stays
            // at 2, and Left at 0 stays at 0; the highlight is removed and reapplied either way.
            if (inputManager.GetHorizontalAxisLeft() || Input.GetKeyUp(KeyCode.LeftArrow))
            {
                zoomableInstanceList[currentZoomableIndex].OnMouseExit();
                currentZoomableIndex--;
                if (currentZoomableIndex < 0)
                {
                    currentZoomableIndex = 0;
                }
                zoomableInstanceList[currentZoomableIndex].OnMouseOver();
            }
            else if (inputManager.GetHorizontalAxisRight() || Input.GetKeyUp(KeyCode.RightArrow))
            {
                zoomableInstanceList[currentZoomableIndex].OnMouseExit();
                currentZoomableIndex++;
                if (currentZoomableIndex >= zoomableInstanceList.Count)
                {
                    currentZoomableIndex = zoomableInstanceList.Count - 1;
                }
                zoomableInstanceList[currentZoomableIndex].OnMouseOver();
            }
            else if (inputManager.GetSelectButtonUp() || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
            {
                SelectCurrentButton();
            }
            else if (inputManager.GetCancelButtonUp())
            {
                // Cancel removes the highlight and clicks the first element's Button, leaving
                // currentZoomableIndex unchanged.
                zoomableInstanceList[currentZoomableIndex].OnMouseExit();
                zoomableInstanceList[0].GetComponent<Button>().onClick.Invoke();
            }
        }

        private void SelectCurrentButton()
        {
            zoomableInstanceList[currentZoomableIndex].OnMouseExit();
            zoomableInstanceList[currentZoomableIndex].GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// The close event is raised before fading, and OnAfter, when not null, runs from the Fade
        /// completion callback.
        /// </summary>
        public void Destroy(System.Action OnAfter)
        {
            OnCloseWindowControlMapperManager.Raise();
            fadeCanvasGroup.Fade(false, () => OnAfter?.Invoke());
            Debug.Log("Destroy WindowControlMapperManager");
        }

        /// <summary>
        /// Update stops navigating until the lock clears.
        /// </summary>
        public void LockInputTillUp()
        {
            isInputLocked = true;
        }
    }
}
