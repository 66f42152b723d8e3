/*
 * Fades the current-area panel in when going to the map and out when the end-of-battle state
 * starts. It also toggles a separate FadeCanvasGroup on request.
 */
namespace Astrea
{
    using GalreNia;
    using UnityEngine;

    public class UpperHUDCanvas : MonoBehaviour
    {
        [Header("Duration")]
        [SerializeField] float fadeDuration = default;

        [Header("Component")]
        [SerializeField] CanvasGroup currentAreaCanvasGroup = default;
        [SerializeField] FadeCanvasGroup fadeCanvasGroup = default;

        /// <summary>
        /// Tracks the single running area fade. Each handler stops it before starting a new one, so
        /// an old fade cannot keep writing alpha over the new target.
        /// </summary>
        Coroutine fadeCurrentAreaCanvasGroupCoroutine;

        public void OnGoToMap()
        {
            if (fadeCurrentAreaCanvasGroupCoroutine != null)
            {
                StopCoroutine(fadeCurrentAreaCanvasGroupCoroutine);
            }

            fadeCurrentAreaCanvasGroupCoroutine = StartCoroutine(currentAreaCanvasGroup.FadeCanvasGroupCoroutine(alpha: 1.0f, duration: fadeDuration));
        }

        public void OnStartEndOfBattleState()
        {
            if (fadeCurrentAreaCanvasGroupCoroutine != null)
            {
                StopCoroutine(fadeCurrentAreaCanvasGroupCoroutine);
            }

            fadeCurrentAreaCanvasGroupCoroutine = StartCoroutine(currentAreaCanvasGroup.FadeCanvasGroupCoroutine(alpha: 0.0f, duration: fadeDuration));
        }

        public void OnToggleUpperHUDFade(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }
    }
}
