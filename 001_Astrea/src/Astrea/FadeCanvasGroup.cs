/*
 * Fades this object's CanvasGroup in to alpha 1 or out to 0, or to a tiny nonzero alpha, using
 * coroutines. It can also switch a Canvas on the same object, raycast blocking, interactability
 * and the GameObject itself. Fade is the entry point: it stops any running fade and starts FadeIn
 * or FadeOut. Each of those picks a duration, runs FadeCanvasGroupCoroutine, then fires its events
 * and the caller's action. Awake sets the starting alpha and canvas state, and Start and OnEnable
 * can ask for an automatic fade in. fadeCoroutine and blockRayCastCoroutine hold the running work
 * so a later call can cancel it.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeCanvasGroup : MonoBehaviour
    {
        [Header("Overrides")]
        [SerializeField] private bool overrideFadeDefaultDuration;
        /// <summary>
        /// Replaces the 0.4 second default only when overrideFadeDefaultDuration is set and the
        /// call gives no duration of its own.
        /// </summary>
        [SerializeField, ShowIf(nameof(overrideFadeDefaultDuration))] private float fadeDefaultDurationOverride;

        /// <summary>
        /// When true, the Canvas component is never looked up or toggled, and only the CanvasGroup
        /// changes.
        /// </summary>
        [SerializeField] private bool disableCanvasModification = true;
        [SerializeField] private bool linearCurve;
        [SerializeField] private bool isRealtime = true;
        [SerializeField] private bool blocksRaycastsDuringFadeTransition;
        /// <summary>
        /// When set, Fade reactivates the GameObject before every fade, and FadeOut deactivates it
        /// after its end event.
        /// </summary>
        [SerializeField] private bool disableGameObjectAfterFadeOut;
        [SerializeField] private bool disableInteractionDuringFadeOut;
        [SerializeField] private bool disableInteractionDuringFadeIn;
        [SerializeField] private bool startFadeCanvasEnabledAndWithFullAlpha;
        /// <summary>
        /// Only whether this is positive is read: a positive value makes FadeOut invoke
        /// onFadeOutStartedWithDelay straight after onFadeOutStarted.
        /// </summary>
        [SerializeField] private float onFadeOutStartedDelay;
        /// <summary>
        /// OnEnable and Start both read this, so on first activation Fade(true) runs twice, and the
        /// second call stops the first coroutine and starts a new one.
        /// </summary>
        [SerializeField] private bool autoFadeInOnStart;
        [SerializeField] private bool fadeOutWithSmallAlpha;

        [SerializeField] private UnityEvent onFadeInStarted;
        [SerializeField] private UnityEvent onFadeInEnded;
        [SerializeField] private UnityEvent onFadeOutStarted;
        [SerializeField] private UnityEvent onFadeOutEnded;
        [SerializeField] private UnityEvent onFadeOutStartedWithDelay;

        private Canvas fadeCanvas;
        /// <summary>
        /// Used to calculates the default duration of fading in and out
        /// </summary>
        private const float fadeDefaultDuration = 0.4f;

        private Coroutine fadeCoroutine;
        private CanvasGroup canvasGroup;
        private Coroutine blockRayCastCoroutine;
        /// <summary>
        /// Alpha target when fadeOutWithSmallAlpha is set, so the group ends nearly invisible
        /// rather than at exactly zero.
        /// </summary>
        private float fadeOutWithSmallAlphaAlpha = 1e-06f;

        public UnityEvent OnFadeInEnd => onFadeInEnded;
        public UnityEvent OnFadeOutStarted => onFadeOutStarted;
        public CanvasGroup CanvasGroup => canvasGroup;
        public float CanvasGroupAlpha => canvasGroup.alpha;

        private void Awake()
        {
            // Must come first, since the branches below use canvasGroup and fadeCanvas.
            GetComponentCanvasGroupAndFadeCanvas();
            if (!startFadeCanvasEnabledAndWithFullAlpha)
            {
                canvasGroup.alpha = 0f;
                if (!disableCanvasModification)
                {
                    fadeCanvas.enabled = false;
                }
            }
            else
            {
                canvasGroup.alpha = 1f;
                if (!disableCanvasModification)
                {
                    fadeCanvas.enabled = true;
                }
            }
        }

        private void Start()
        {
            if (autoFadeInOnStart)
            {
                Fade(true);
            }
        }

        private void OnEnable()
        {
            if (autoFadeInOnStart)
            {
                Fade(true);
            }
        }

        public void GetComponentCanvasGroupAndFadeCanvas()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (!disableCanvasModification)
            {
                fadeCanvas = GetComponent<Canvas>();
            }
        }

        public void EnableFadeCanvas()
        {
            // fadeCanvas is assigned only when disableCanvasModification is false.
            fadeCanvas.enabled = true;
        }

        public void OnFadeWithAction(bool toggle, System.Action action)
        {
            Fade(toggle, action);
        }

        public void OnFade(bool toggle)
        {
            Fade(toggle, null);
        }

        /// <summary>
        /// toggle true fades in and false fades out. A fadeDurationOverride above -1 is used as the
        /// duration, while -1 or lower falls back to the configured duration.
        /// </summary>
        public void Fade(bool toggle = true, System.Action action = null, float fadeDurationOverride = -1f)
        {
            // A stopped fade never reaches its action or end events.
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }

            // Reactivates first because StartCoroutine cannot run on an inactive GameObject, which
            // a finished FadeOut may have left.
            if (disableGameObjectAfterFadeOut)
            {
                gameObject.SetActive(true);
            }

            if (toggle)
            {
                fadeCoroutine = StartCoroutine(FadeIn(action, fadeDurationOverride));
            }
            else
            {
                fadeCoroutine = StartCoroutine(FadeOut(action, fadeDurationOverride));
            }
        }

        private IEnumerator FadeIn(System.Action action = null, float fadeDurationOverride = -1f)
        {
            onFadeInStarted.Invoke();

            // Cancels a pending raycast release from an earlier fade out, so it cannot switch
            // blocking off partway through this fade in.
            if (blockRayCastCoroutine != null)
            {
                StopCoroutine(blockRayCastCoroutine);
            }

            canvasGroup.blocksRaycasts = true;
            if (!disableCanvasModification)
            {
                fadeCanvas.enabled = true;
            }

            // With this set, the group blocks raycasts but stays non-interactable until the fade
            // completes.
            if (disableInteractionDuringFadeIn)
            {
                canvasGroup.interactable = false;
            }
            else
            {
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }

            float targetDuration = 0f;
            // With no duration for the call and no override set, targetDuration becomes 0.4
            // seconds.
            if (fadeDurationOverride > -1f)
            {
                targetDuration = fadeDurationOverride;
            }
            else
            {
                targetDuration = overrideFadeDefaultDuration ? fadeDefaultDurationOverride : fadeDefaultDuration;
            }
            
            yield return
                StartCoroutine(
                    canvasGroup.FadeCanvasGroupCoroutine(targetDuration, 1f, isRealtime, linearCurve));

            // Here the caller's action runs before onFadeInEnded, whereas FadeOut runs it last.
            action?.Invoke();
            onFadeInEnded.Invoke();
            if (disableInteractionDuringFadeIn)
            {
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
            fadeCoroutine = null;
        }

        private IEnumerator FadeOut(System.Action action = null, float fadeDurationOverride = -1f)
        {
            if (disableInteractionDuringFadeOut)
            {
                canvasGroup.interactable = false;
            }

            onFadeOutStarted.Invoke();

            float targetDuration = 0f;
            if (fadeDurationOverride > -1f)
            {
                targetDuration = fadeDurationOverride;
            }
            else
            {
                targetDuration = overrideFadeDefaultDuration ? fadeDefaultDurationOverride : fadeDefaultDuration;
            }

            // Raycasts are released after a quarter of the duration, which is 0.1 seconds for the
            // 0.4 second default.
            if (!blocksRaycastsDuringFadeTransition)
            {
                if (blockRayCastCoroutine != null)
                {
                    StopCoroutine(blockRayCastCoroutine);
                }

                blockRayCastCoroutine = StartCoroutine(BlocksRaycastsCoroutine(targetDuration));
            }

            if (onFadeOutStartedDelay > 0f)
            {
                onFadeOutStartedWithDelay.Invoke();
            }

            yield return
                StartCoroutine(
                    canvasGroup.FadeCanvasGroupCoroutine(targetDuration,
                        fadeOutWithSmallAlpha ? fadeOutWithSmallAlphaAlpha : 0f, isRealtime, linearCurve));
            onFadeOutEnded.Invoke();
            // The canvas and GameObject are switched off only after onFadeOutEnded, so its
            // listeners still see them active.
            if (!disableCanvasModification)
            {
                fadeCanvas.enabled = false;
            }

            if (disableGameObjectAfterFadeOut)
            {
                gameObject.SetActive(false);
            }

            action?.Invoke();
            fadeCoroutine = null;
        }

        /// <summary>
        /// The wait uses realtime when the fade runs in realtime, and scaled time otherwise.
        /// </summary>
        private IEnumerator BlocksRaycastsCoroutine(float targetDuration)
        {
            if (isRealtime)
            {
                yield return new WaitForSecondsRealtime(targetDuration / 4f);
            }
            else
            {
                yield return new WaitForSeconds(targetDuration / 4f);
            }
            // Only raycast blocking is dropped here, and interactability keeps the value FadeOut
            // gave it.
            canvasGroup.blocksRaycasts = false;
        }
    }
}
