/*
 * Replaces the system cursor with a UI image that follows the mouse, kept as one instance that
 * persists across scene loads. Its visibility follows the input device: while a joystick is in
 * use, the image shows only in a release build with debug enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class CursorHandler : ReferenceSingleton<CursorHandler>
    {
        [SerializeField] private RectTransform cursorTransform;
        [SerializeField] private Image cursorImage;
        [SerializeField] private Vector3 cursorPositionAdjustment;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        protected override void Awake()
        {
            // A later copy destroys its own GameObject, which leaves the first instance in place.
            if (ReferenceSingleton<CursorHandler>.instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }
            base.Awake();
        }

        private void Start()
        {
            Cursor.visible = false;
            StartCoroutine(UpdateCursorPosition());
            ToggleCursor(!inputManager.IsJoystickBeingUsed);
        }

        public void ToggleCursor(bool value)
        {
            // While a joystick is in use, the value argument is ignored.
            if (inputManager.IsJoystickBeingUsed)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsReleaseBuildWithDebug)
                {
                    cursorImage.enabled = true;
                    return;
                }
                cursorImage.enabled = false;
            }
            else
            {
                cursorImage.enabled = value;
            }
        }

        private IEnumerator UpdateCursorPosition()
        {
            while (true)
            {
                // Repeats every frame while the coroutine runs, placing the image at the mouse
                // pixel position plus the inspector offset.
                yield return null;
                cursorTransform.position = Input.mousePosition + cursorPositionAdjustment;
            }
        }

        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            ToggleCursor(value);
        }
    }
}
