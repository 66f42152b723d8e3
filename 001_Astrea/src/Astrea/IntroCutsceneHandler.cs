/*
 * Runs an intro cutscene of localized text pages on joystick or mouse input. Each page's ID is the
 * base ID plus a counter that NextCutsceneText increments. A click or select button plays the
 * fade-out tween only after SetCanExecuteTextFade has armed it, and Next disarms it again. The
 * joystick cancel button drives a hold-to-skip glyph that goes to the main menu once the skip is
 * confirmed. Settings and pause are handled through InputManager, and OnExitSettingsButtonPressed
 * undoes the pause after a deferred call.
 */
using System.Collections;
using DG.Tweening;
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Astrea
{
    public class IntroCutsceneHandler : MonoBehaviour
    {
        [Header("Camera")]
        [SerializeField]
        public Camera MainCamera;

        [Header("Handler")]
        [SerializeField]
        private GameController gameController;

        [Header("afterTextAction")]
        [SerializeField]
        private UnityEvent[] afterTextAnimationAction;

        [Header("Localization ID")]
        [SerializeField]
        private string cutsceneTextID;

        [Header("Components")]
        [SerializeField]
        private TextMeshProUGUI cutsceneText;

        [SerializeField]
        private DOTweenAnimation cutsceneTextDoTween;

        [SerializeField]
        private DOTweenAnimation fadeOutCutsceneTextDoTweenAnimation;

        [SerializeField]
        private VoidEvent OnEscapePress;

        [SerializeField]
        private GameObject mouseVersionTextGameObject;

        [SerializeField]
        private GameObject joystickVersionTextGameObject;

        [SerializeField]
        private Image[] setingsButtonImages;

        [Header("Skip Button")]
        [SerializeField]
        private SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyph;

        private bool canExecuteTextFade;
        private int counter;
        private float delay;

        private Coroutine coroutine;
        private string cutsceneTextIDWithCounter => cutsceneTextID + counter;
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        private void Start()
        {
            // Selects renderer index 0 from the URP renderer list for the main camera.
            MainCamera.transform.GetComponent<UniversalAdditionalCameraData>().SetRenderer(0);
        }

        private void Update()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsPaused) return;
            // Mouse input arrives through OnPointerClick, so Update handles the joystick only.
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;

            if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                // The start button opens options and also raises the escape event for listeners.
                inputManager.OptionsButtonPressed();
                OnEscapePress?.Raise();
            }

            // This chain is else-if, so in a frame where select advances the text, the cancel
            // press and release checks are skipped.
            if (canExecuteTextFade && coroutine == null && inputManager.GetSelectButtonUp())
                Next();

            else if (inputManager.GetCancelButtonDown())
                skipButtonJoystickKeyboardGlyph.PressedDownSkipButton();

            else if (inputManager.GetCancelButtonUp())
                skipButtonJoystickKeyboardGlyph.PressedUpSkipButton();

            // Checked every joystick frame, whatever the branch above did; Reset runs before the
            // scene change so the glyph's state does not carry over.
            if (skipButtonJoystickKeyboardGlyph.IsSkipConfirmed())
            {
                skipButtonJoystickKeyboardGlyph.Reset();
                gameController.GoToMainMenu();
            }
        }

        public void OnPointerClick()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            if (ReferenceSingleton<InputManager>.Instance.IsPaused) return;

            if (canExecuteTextFade && coroutine == null) Next();
        }

        public void SetCanExecuteTextFade()
        {
            canExecuteTextFade = true;
        }

        private void Next()
        {
            // Rewinding before playing restarts the fade-out from its start even if it has already
            // played once.
            fadeOutCutsceneTextDoTweenAnimation.DORewind();
            fadeOutCutsceneTextDoTweenAnimation.DOPlay();

            // Clearing the flag ignores further clicks until SetCanExecuteTextFade is called
            // again.
            canExecuteTextFade = false;
        }

        public void NextCutsceneText(float nextTextDelay)
        {
            StartCoroutine(NextCutsceneTextCoroutine(nextTextDelay));
        }

        private IEnumerator NextCutsceneTextCoroutine(float nextTextDelay)
        {
            yield return new WaitForSeconds(nextTextDelay);

            // The counter is incremented before the lookup, so the first call uses the base ID
            // plus 1; with base "intro" it reads "intro1", then "intro2".
            counter++;

            var localizedString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(cutsceneTextIDWithCounter);
            cutsceneText.SetText(localizedString);

            cutsceneTextDoTween.DORewind();
            cutsceneTextDoTween.DOPlay();

            coroutine = null;
        }

        public void InvokeAfterTextAnimationAction(float delay)
        {
            StartCoroutine(InvokeAfterTextAnimationActionCoroutine(delay));
        }

        private IEnumerator InvokeAfterTextAnimationActionCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);

            // Uses counter - 1, so after the first page (counter 1) it invokes element 0; the
            // array is zero-based while page numbers start at 1.
            afterTextAnimationAction[counter - 1].Invoke();
        }

        public void OnExitSettingsButtonPressed()
        {
            // The unpause, music resume and timeScale reset run inside a deferred call rather than
            // straight away.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);

                BackgroundMusic.instance.GameResume();
                Time.timeScale = 1f;
            });
        }

        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            mouseVersionTextGameObject.SetActive(value);
            // Settings button images are enabled only in mouse mode; the joystick text shows in
            // the opposite case.
            setingsButtonImages.InteractThroughItems(image => image.enabled = value);

            joystickVersionTextGameObject.SetActive(!value);
        }
    }
}
