/*
 * Shows and hides a unit's name tooltip by fading its CanvasGroup. For the player character, Start
 * fills in the localized character name if localization is already loaded; other instances get
 * their text through Initialize. Fade cancels any pending delayed show and any running fade before
 * starting a new one, so at most one of each is in flight. It does nothing while the component is
 * disabled.
 */
using GalreNia.Variables;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Control the Tooltip name panel instances both for enemies and character
    /// </summary>
    public class TooltipNameInstance : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private TextMeshProUGUI nameTooltipText;

        [Header("Animation")]
        [SerializeField] private float fadeDuration;
        [SerializeField] private AnimationCurve fadeCurve;
        /// <summary>
        /// This sets the number of seconds a delayed show waits before its fade-in begins.
        /// </summary>
        [SerializeField] private FloatReference tooltipDelayReference;

        [Header("Character")]
        [SerializeField] private bool character;

        private Coroutine coroutine;
        private Coroutine delayToShowCoroutine;

        /// <summary>
        /// This flag mirrors OnEnable and OnDisable, so Fade skips starting coroutines while the
        /// object is inactive.
        /// </summary>
        private bool isEnabled;

        void Start()
        {
            // If localization isn't loaded yet, the character name is left unset here.
            if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded == false)
                return;

            if (character == true)
                Initialize(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.LocalizedCharacterName);
        }

        public void Initialize(string name)
        {
            nameTooltipText.SetText(name);
        }

        private void OnEnable()
        {
            isEnabled = true;
        }

        private void OnDisable()
        {
            isEnabled = false;
        }

        public void Fade(bool value, bool withDelay = true)
        {
            if (isEnabled == false)
                return;

            // Stopping the pending delay also cancels a show that hasn't begun, so hovering and
            // leaving within the delay means the tooltip never appears.
            if (delayToShowCoroutine != null)
                StopCoroutine(delayToShowCoroutine);

            if (coroutine != null)
                StopCoroutine(coroutine);

            if (value == true)
            {
                if (withDelay)
                    delayToShowCoroutine = StartCoroutine(ShowCavasGroupWithDelay());
                else
                    FadeCanvasGroup(true);
            }

            else
                FadeCanvasGroup(false);
        }

        private IEnumerator ShowCavasGroupWithDelay()
        {
            yield return new WaitForSeconds(tooltipDelayReference.Value);

            FadeCanvasGroup(true);
        }

        private void FadeCanvasGroup(bool value)
        {
            // The target alpha is 1 to show and 0 to hide, reached over fadeDuration and shaped by
            // fadeCurve.
            coroutine = StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(fadeDuration, value == true ? 1 : 0, fadeCurve));
        }
    }
}
