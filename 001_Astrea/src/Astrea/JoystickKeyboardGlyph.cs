/*
 * Displays one input hint: the key or button bound to an action, shown as its own sprite or as a
 * default key sprite with the key's name, plus an optional localized label. The action comes from
 * actionName, which is either serialized or set by the InitializeExternal methods. SetGlyph
 * resolves it through Rewired to the first element map on the InputManager's current controller.
 * Visibility is a separate switch, the glyphFrame object, which is set once joystick input is
 * ready at start and toggled when input moves to or from the mouse.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class JoystickKeyboardGlyph : MonoBehaviour
    {
        /// <summary>
        /// When true, the action name comes from the InitializeExternal calls and glyphText
        /// receives a localized label.
        /// </summary>
        [SerializeField] private bool externalInitialization;
        [SerializeField, HideIf("externalInitialization")] private string actionName;
        [SerializeField] private bool onEnableUpdateGlyph;
        [SerializeField] private bool disableOnStartSetup;

        [Header("Component")]
        [SerializeField] private Image glyphImage;
        [SerializeField] private GameObject glyphFrame;
        [SerializeField, ShowIf("externalInitialization")] private TextMeshProUGUI glyphText;
        public TextMeshProUGUI GlyphText => glyphText;
        [SerializeField] private RectTransform rectTransform;


        [Header("Keyboard")]
        [SerializeField] private Image glyphKeyboardKeyImage;
        [SerializeField] private TextMeshProUGUI keyText;
        [SerializeField] private Sprite glyphKeyDefaultSprite;
        /// <summary>
        /// Makes VerifyGlyph show this glyph even when no joystick is in use.
        /// </summary>
        [SerializeField] private bool keyboardGlyph;

        [Header("Assets")]
        [SerializeField] private JoystickGlyphs joystickGlyphs;
        [SerializeField] private KeyboardGlyphs keyboardGlyphs;

        [SerializeField] private bool disableGlyphFrameDisabling;

        /// <summary>
        /// The coroutine runs on the CoroutineHandler singleton rather than on this object.
        /// </summary>
        private void Start()
        {
            if( !disableOnStartSetup )
                ReferenceSingleton<CoroutineHandler>.Instance.Run(VerifyGlyph());
        }

        /// <summary>
        /// The frame stays hidden until the InputManager reports a joystick input module, then the
        /// coroutine waits one more frame. Because another object owns the coroutine, Unity's null
        /// check ends it if this glyph was destroyed while waiting. The glyph is shown and resolved
        /// only if a joystick is in use or keyboardGlyph is set.
        /// </summary>
        IEnumerator VerifyGlyph()
        {
            SetActiveGlyph(false);
            yield return new WaitUntil(() => ReferenceSingleton<InputManager>
            .Instance.HasInputModuleForJoystick());
            yield return null;
            if(this == null) yield break;

            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed || keyboardGlyph)
            {
                SetActiveGlyph(true);
                SetGlyph();
            }
            else
            {
                SetActiveGlyph(false);
            }
        }

        private void OnEnable()
        {
            if(onEnableUpdateGlyph)
            {
                SetGlyph();
            }
        }

        /// <summary>
        /// The label is the localized text of the action name itself. It is written only when
        /// externalInitialization is on and glyphText exists, but the action and sprite update in
        /// either case.
        /// </summary>
        public void InitializeExternal(string actionName)
        {
            if(externalInitialization && glyphText != null)
                glyphText.SetText(ReferenceSingleton<LocalizationManager>.
                Instance.GetLocalizedString(actionName));
            this.actionName = actionName;
            SetGlyph();
        }

        /// <summary>
        /// The binding and the label can differ here. The panel uses this to show, for example, the
        /// cancel action's binding under a Hide label.
        /// </summary>
        public void InitializeExternalUsingAnotherText(string actionName, string localizationID)
        {
            if(externalInitialization && glyphText != null)
                glyphText.SetText(ReferenceSingleton<LocalizationManager>
                .Instance.GetLocalizedString(localizationID));
            this.actionName = actionName;
            SetGlyph();
        }

        /// <summary>
        /// Only the frame object is toggled; the sprite images keep their state.
        /// </summary>
        public void SetActiveGlyph(bool value)
        {
            glyphFrame.SetActive(value);
        }

        /// <summary>
        /// An empty name does nothing. An unknown action name leaves the sprites unchanged, but the
        /// layout is still rebuilt at once.
        /// </summary>
        public void SetGlyph()
        {
            if(!string.IsNullOrEmpty(actionName))
            {
                var interactionAction = Rewired.ReInput.mapping.GetAction(actionName);
                
                if(interactionAction != null)
                {
                    SetGlyph(ReferenceSingleton<InputManager>.Instance.Player, ReferenceSingleton<InputManager>.
                    Instance.CurrentController, interactionAction);
                }

                if(rectTransform != null)
                    LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }
        }

        /// <summary>
        /// Any null argument leaves the glyph as it was. Once a map is found, controller types
        /// other than Joystick and Keyboard match neither branch below and change nothing.
        /// </summary>
        private void SetGlyph(Rewired.Player player, Rewired.Controller controller,
        Rewired.InputAction action)
        {
            if(player == null || controller == null || action == null)
            {
                return;
            }

            Rewired.ActionElementMap foundMap = player.controllers.maps
            .GetFirstElementMapWithAction(controller, action.id, true);
            // Without a mapping, the keyboard-style key shows the default sprite with no text.
            if(foundMap == null)
            {
                // Unbound or no mapping
                glyphImage.gameObject.SetActive(false);
                glyphKeyboardKeyImage.gameObject.SetActive(true);
                glyphKeyboardKeyImage.sprite = glyphKeyDefaultSprite;
                keyText.SetText("");
                Debug.Log("Nothing was mapped on this controller for this Action");
                return;
            }

            Sprite sprite = null;

            //JOYSTICK
            if(controller.type == Rewired.ControllerType.Joystick)
            {
                glyphKeyboardKeyImage.gameObject.SetActive(false);
                glyphImage.gameObject.SetActive(true);
                sprite = joystickGlyphs.GetGlyph(foundMap);

                // A joystick element with no sprite in joystickGlyphs keeps the previous sprite,
                // but the joystick image is still switched on.
                if(sprite == null)
                    return;
                glyphImage.sprite = sprite;
            }

            // KEYBOARD/MOUSE
            else if(controller.type == Rewired.ControllerType.Keyboard)
            {
                glyphImage.gameObject.SetActive(false);
                glyphKeyboardKeyImage.gameObject.SetActive(true);
                sprite = keyboardGlyphs.GetGlyph(foundMap);
                if(sprite != null)
                {
                    // A dedicated key sprite exists, so show it without text

                    glyphKeyboardKeyImage.sprite = sprite;
                    keyText.SetText("");
                }
                else
                {
                    // No dedicated sprite, so show the default key
                    // with the key name as text

                    glyphKeyboardKeyImage.sprite = glyphKeyDefaultSprite;
                    keyText.SetText(foundMap.elementIdentifierName);
                }
            }
        }

        void HandleConsolesFallbackIcons(Rewired.InputAction action)
        {
            glyphKeyboardKeyImage.gameObject.SetActive(false);
            glyphImage.gameObject.SetActive(true);
            Sprite sprite = joystickGlyphs.GetFallbackControllerIcon(action.id);
            if(sprite == null)
                return;
            glyphImage.sprite = sprite;
        }

        /// <summary>
        /// True hides the frame unless disableGlyphFrameDisabling is set. False shows the frame and
        /// re-resolves the binding for the current controller.
        /// </summary>
        public void InputChangedToMouseToggleObjects(bool value)
        {
            if(value)
            {
                if(!disableGlyphFrameDisabling)
                    SetActiveGlyph(false);
            }
            else
            {
                SetActiveGlyph(true);
                SetGlyph();
            }
        }

        public void OnUpdateGlyphs()
        {
            SetGlyph();
        }
    }
}
