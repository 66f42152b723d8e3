/*
 * Plays the startup splash. It caps the frame rate at 60, hides both logos, and waits 0.1 seconds.
 * Then two DOTween sequences run at the same time, each scaling and fading one logo in and then
 * fading it out. Once the first sequence completes, the bootstrap is told the splash animation has
 * ended, and the fade canvas group is faded.
 */
using System.Collections;
using Astrea;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SplashTransitionCanvas : MonoBehaviour
{
    [Header("Splash Animation")]
    [SerializeField] private Image logo;
    [SerializeField] private Image fmodLogo;     // Image for FMOD logo
    [SerializeField] private float fadeInDuration;
    [SerializeField] private float fadeOutDuration;
    [SerializeField] private Color hideColor;
    [SerializeField] private Color visibleColor;
    [SerializeField] private float scaleDuration;
    [SerializeField] private Vector3 fromScale;
    [SerializeField] private Vector3 toScale;

    [Header("Components")]
    [SerializeField] private Bootstrap bootstrap;
    [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the yields below pause it across frames.
    /// </summary>
    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;

        logo.color = hideColor;
        logo.transform.localScale = fromScale;

        fmodLogo.color = hideColor;  // Nascondo solamente

        bool skipLogo = false;

        yield return new WaitForSeconds(0.1f);

        if (!skipLogo)
        {
            // Animazione per il primo logo
            Sequence sequence = DOTween.Sequence();

            sequence.Join(logo.transform.DOScale(toScale, scaleDuration));
            sequence.Join(logo.DOColor(visibleColor, fadeInDuration));

            // Append starts after the longest joined tween. With scaleDuration 1, fadeInDuration
            // 0.5 and fadeOutDuration 0.5, the fade-out runs from 1 to 1.5 seconds.
            sequence.Append(logo.DOColor(hideColor, fadeOutDuration));

            sequence.Play();

            // Animazione per il secondo logo
            Sequence logoFMODsequence = DOTween.Sequence();

            logoFMODsequence.Join(fmodLogo.transform.DOScale(toScale, scaleDuration));
            logoFMODsequence.Join(fmodLogo.DOColor(visibleColor, fadeInDuration));

            logoFMODsequence.Append(fmodLogo.DOColor(hideColor, fadeOutDuration));

            logoFMODsequence.Play();

            // Both sequences use the same durations, so waiting on the first covers the second
            // too.
            yield return sequence.WaitForCompletion();
        }

        bootstrap.SetSplashScreenAnimationEnded(true);
        fadeCanvasGroup.Fade(true, null, -1f);
    }
}
