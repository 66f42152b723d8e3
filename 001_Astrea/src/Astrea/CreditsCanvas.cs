/*
 * Drives the scrolling credits screen in two modes: opened from the main menu through
 * OnInitializeCredits, or started by the final cutscene through InitializeFinalCutscene. Both end
 * in CreditsRoutine, a coroutine that moves the credits holder upward at speed times a multiplier
 * until it passes its own height plus offsetHeight, then raises OnCreditsScrollingEnded. Update
 * reads mouse or joystick input only while isInitialized is set. Holding select or the left mouse
 * button speeds up scrolling, and outside the final cutscene cancel presses the back button.
 * StopAll and OnCreditsBackButtonPressed tear down the running tween sequence and coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GalreNia.Events;

namespace Astrea
{
    public class CreditsCanvas : MonoBehaviour
    {
        #region Speed
        [Header("Speed")]
        [SerializeField]
        private float speed = 25.0f;
        [SerializeField]
        private float multiplierSpeedWhenSelecting = 2.0f;

        /// <summary>
        /// Reset to 1 on setup and on button release; set to multiplierSpeedWhenSelecting while
        /// select or the mouse button is held.
        /// </summary>
        private float currentMultiplierSpeed = 1.0f;
        #endregion

        #region Animation
        [Header("Animation")]
        [SerializeField]
        private float scaleLogoAndBackgroundFadeTime = 5.0f;
        [SerializeField]
        private float creditsInfosFadeTime = 2.0f;
        [SerializeField]
        private float offsetHeight = 800.0f;
        [SerializeField]
        private Ease logoScaleEase = Ease.InOutSine;
        #endregion

        #region Logo
        [Header("Logo")]
        [SerializeField]
        private Vector2 startLogoSize = new Vector2(2048, 1024);
        [SerializeField]
        private Vector2 finalLogoSize = new Vector2(614.4f, 307.2f);
        [SerializeField]
        private float finalLogoScale = 0.35f;
        #endregion

        #region Background
        [Header("Background")]
        [SerializeField]
        private Color startBackgrounColor = new Color(1, 1, 1, 1);
        [SerializeField]
        private Color finalBackgroundColor = new Color(1, 1, 1, 0.75f);
        #endregion

        #region References
        [Header("References")]
        [SerializeField]
        private FadeCanvasGroup creditsCanvasfadeCanvasGroup = null;
        [SerializeField]
        private RectTransform creditsHolder = null;
        [SerializeField]
        private Image backgroundImage = null;
        [SerializeField]
        private RectTransform astreaLogoPivot = null;
        [SerializeField]
        private RectTransform astreaLogo = null;
        [SerializeField]
        private FadeCanvasGroup creditsCanvasInfosfadeCanvasGroup = null;
        [SerializeField]
        private ZoomableInstance backButton = null;
        [SerializeField]
        private Transform resetTransform = null;
        [SerializeField]
        private GameObject backButtonGameObject = null;
        [SerializeField]
        private VoidEvent OnCreditsScrollingEnded = null;
        #endregion

        #region Memento
        [Header("Realtime")]
        [SerializeField]
        private bool isRealtime = false;

        [Header("Final Cutscene")]
        [SerializeField]
        private bool isFinalCutscene = false;

        private bool isBackButtonSelected = false;
        /// <summary>
        /// Gates Update's input handling; the main-menu path sets it one frame after setup, and the
        /// final cutscene sets it at once.
        /// </summary>
        private bool isInitialized = false;
        private Sequence creditsSequence = null;
        #endregion

        private void InitializeMainMenuCredits()
        {
            SetupMainMenuCredits();

            if (isRealtime)
            {
                InvokeAlternatives.InvokeRealtime(this, 0.5f, () =>
                {
                    StartCreditsScroll();
                });
            }
            else
            {
                InvokeAlternatives.Invoke(this, 0.5f, () =>
                {
                    StartCreditsScroll();
                });
            }
        }

        private void SetupMainMenuCredits()
        {
            creditsCanvasfadeCanvasGroup.Fade(true);

            // Only the y coordinate is reset, to resetTransform's height, so each opening restarts
            // the scroll from the same place while keeping the holder's x and z.
            creditsHolder.position = new Vector3(creditsHolder.position.x, resetTransform.position.y, creditsHolder.position.z);
            astreaLogoPivot.sizeDelta = finalLogoSize;
            astreaLogo.localScale = Vector3.one * finalLogoScale;
            
            SetCurrentMultiplierSpeed(1.0f);

            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                // Forces the layout group to recompute the holder's size, which CreditsRoutine
                // reads to decide where scrolling stops.
                LayoutRebuilder.ForceRebuildLayoutImmediate(creditsHolder);
            }, false);
        }

        private void StartCreditsScroll()
        {
            StartCoroutine(CreditsRoutine());
        }

        private IEnumerator CreditsRoutine()
        {
            // The stop height is measured once at the start. With a holder 3000 high and
            // offsetHeight 800, scrolling runs until localPosition.y reaches 3800; at speed 25 and
            // multiplier 2 the holder moves 50 units per second.
            float creditsInfoHeight = creditsHolder.sizeDelta.y + offsetHeight;
            while (creditsHolder.localPosition.y < creditsInfoHeight)
            {
                yield return null;

                //Needs to use realtime because of pause
                if (isRealtime)
                {
                    creditsHolder.transform.position += Vector3.up * speed * currentMultiplierSpeed * Time.unscaledDeltaTime;
                    //We need to sync the positions because of the RectTransform
                    //The RectTransform position isn't updated unless we sync all transforms or use ForceMeshUpdate (the second option not always works)
                    Physics.SyncTransforms();
                }
                else
                {
                    creditsHolder.transform.position += Vector3.up * speed * currentMultiplierSpeed * Time.deltaTime;
                }
            }

            // In the main menu the screen closes itself when scrolling finishes; elsewhere it
            // stays up and the event is still raised.
            if (GameScenesUtils.IsMainMenu())
            {
                OnCreditsBackButtonPressed();
            }

            OnCreditsScrollingEnded.Raise();
        }

        /// <summary>
        /// Final-cutscene entry: shows the canvas instantly at alpha 1 with the given camera
        /// instead of fading it in, and hides the back button.
        /// </summary>
        public void InitializeFinalCutscene(Camera camera)
        {
            isInitialized = true;

            backButtonGameObject.SetActive(false);
            creditsCanvasfadeCanvasGroup.GetComponent<CanvasGroup>().alpha = 1.0f;
            Canvas creditsCanvasfadeCanvasGroupCanvas = creditsCanvasfadeCanvasGroup.GetComponent<Canvas>();
            creditsCanvasfadeCanvasGroupCanvas.enabled = true;
            creditsCanvasfadeCanvasGroupCanvas.worldCamera = camera;
            StartCreditsFinalCutscene();
        }

        private void StartCreditsFinalCutscene()
        {
            // The logo pivot resize and the background colour change run together, because Join
            // attaches the colour tween to the resize, both over scaleLogoAndBackgroundFadeTime.
            // Only when that sequence completes do the credit infos fade in over
            // creditsInfosFadeTime, and scrolling starts after that fade.
            creditsSequence = DOTween.Sequence();
            creditsSequence.Append(astreaLogoPivot.DOSizeDelta(finalLogoSize, scaleLogoAndBackgroundFadeTime));
            creditsSequence.OnComplete(() =>
            {
                creditsCanvasInfosfadeCanvasGroup.Fade(true, () =>
               {
                   StartCreditsScroll();
               }, creditsInfosFadeTime);
            });
            creditsSequence.Join(backgroundImage.DOColor(finalBackgroundColor, scaleLogoAndBackgroundFadeTime));
            creditsSequence.Play();
            astreaLogo.DOScale(Vector3.one * finalLogoScale, scaleLogoAndBackgroundFadeTime).SetEase(logoScaleEase);
        }

        private void Update()
        {
            if (!isInitialized)
            {
                return;
            }

            if (InputManager.Instance.IsJoystickBeingUsed)
            {
                UpdateJoystick();
            }
            else
            {
                UpdateMouse();
            }
        }

        private void SetCurrentMultiplierSpeed(float value)
        {
            currentMultiplierSpeed = value;
        }

        private void UpdateMouse()
        {
            // Pressing speeds up and releasing restores normal speed, so the boost lasts as long
            // as the button is held.
            if (Input.GetMouseButtonDown(0))
            {
                SetCurrentMultiplierSpeed(multiplierSpeedWhenSelecting);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                SetCurrentMultiplierSpeed(1.0f);
            }
        }

        private void UpdateJoystick()
        {
            // The checks are exclusive per frame: a select press or release that frame takes
            // precedence, and cancel is read only when neither happened.
            if (InputManager.Instance.GetSelectButtonDown())
            {
                SetCurrentMultiplierSpeed(multiplierSpeedWhenSelecting);
            }
            else if (InputManager.Instance.GetSelectButtonUp())
            {
                SetCurrentMultiplierSpeed(1.0f);
            }
            else if (!isFinalCutscene && InputManager.Instance.GetCancelButtonUp())
            {
                backButton.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>
        /// Kills the final-cutscene sequence and every coroutine started on this component, so a
        /// CreditsRoutine already running stops before a new scroll is set up.
        /// </summary>
        private void StopAll()
        {
            if (creditsSequence != null)
            {
                creditsSequence.Kill();
                creditsSequence = null;
            }

            StopAllCoroutines();
        }

        #region Called by Events
        public void OnCreditsBackButtonPressed()
        {
            StopAll();
            creditsCanvasfadeCanvasGroup.Fade(false);
            isInitialized = false;
        }

        public void OnInitializeCredits()
        {
            StopAll();
            InitializeMainMenuCredits();
            // isInitialized is set a frame late, so Update ignores input during the frame in which
            // the credits were opened.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isInitialized = true;
            }, false);
        }
        #endregion
    }
}
