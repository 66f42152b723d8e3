/*
 * Shows which chapter of the map the player is in and animates that label in and out.
 * OnAreaTextChange ignores the value passed in and rebuilds the label from the map handler's
 * state. Each animation handler waits for its delay, then fades the label and replays a tween from
 * its start.
 */
using DG.Tweening;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.Events;


namespace Astrea
{
    /// <summary>
    /// Script that controls the text of which area the player is currently at
    /// </summary>
    public class CurrentArea : MonoBehaviour
    {
        #region Serialized Fields

        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler = default;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI currentChapterText = default;
        [SerializeField] private FadeCanvasGroup currentChapterFadeCanvasGroup = default;
        [SerializeField] private DOTweenAnimation doTweenAnimation = default;
        [SerializeField] private DOTweenAnimation doTweenAnimationBackwards = default;

        [Header("Chapter Animation")]
        [SerializeField] private float chapterAnimationDelay = 0.5f;
        [SerializeField] private float chapterBackAnimationDelay = 1.5f;

        #endregion Serialized Fields

        #region Public Methods

        /// <summary>
        /// Does nothing until localization is loaded. The area index starts at zero, so index 0 is
        /// shown as chapter 1. The heart area uses its own final-chapter string instead of a
        /// number.
        /// </summary>
        public void OnAreaTextChange(string value)
        {
            if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
            {
                string chapterText = "";

                if (!mapHandler.IsOnAstreasHeart)
                {
                    int currentArea = mapHandler.CurrentAreaIndex + 1;
                    chapterText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Chapter"), currentArea);
                }
                else
                {
                    chapterText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("FinalChapter");
                }

                currentChapterText.SetText(chapterText);
            }
        }

        public void OnStartChapterAnimation()
        {
            // Rewinding before playing forward restarts the tween from its first frame, even if an
            // earlier run stopped part way or finished.
            void StartAnim()
            {
                currentChapterFadeCanvasGroup.Fade(true);

                doTweenAnimation.DORewind();
                doTweenAnimation.DOPlayForward();
            }

            InvokeAlternatives.InvokeRealtime(this,
                                     chapterAnimationDelay,
                                     () => StartAnim()
            );
        }

        /// <summary>
        /// Uses the backward tween, and its default delay is longer than the start animation's: 1.5
        /// s against 0.5 s.
        /// </summary>
        public void OnMapScrollTopBottomAnimationEnded()
        {
            void StartAnimEnd()
            {
                currentChapterFadeCanvasGroup.Fade(false);

                doTweenAnimationBackwards.DORewind();
                doTweenAnimationBackwards.DOPlayForward();
            }

            InvokeAlternatives.InvokeRealtime(this,
                                      chapterBackAnimationDelay,
                                      () => StartAnimEnd()
             );
        }

        #endregion Public Methods
    }
}
