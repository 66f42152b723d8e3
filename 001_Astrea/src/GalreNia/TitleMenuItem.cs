/*
 * Controls a title-menu label: it fades the label in or out, tints it on highlight and chooses its
 * text. IsDontShowLabel gates the visibility and color methods; when the matching toggle is set,
 * it returns true on a demo build or while the referenced character is locked, and the label is
 * then left untouched. SetLabelVisible stores the new visibility and calls OnValidate, which fades
 * the text alpha over one second and toggles the raycast image objects.
 * CheckShowQuestionMarkBeforeDefeatingAstrea is not gated. It either shows the given text or,
 * until the save system reports the level unlocked, a question-mark string set one frame later.
 */
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalreNia
{
    public class TitleMenuItem : Astrea.ZoomableInstance
    {
        [Header("Components")]
        [SerializeField] private bool showLabel;
        [SerializeField] private bool dontShowLabelOnDemo;
        /// <summary>
        /// Read only when dontShowLabelOnDemo is true, because the &amp;&amp; in IsDontShowLabel
        /// short-circuits.
        /// </summary>
        [SerializeField, ShowIf("dontShowLabelOnDemo")] private Astrea.GameController gameController;
        [SerializeField] private bool dontShowLabelOnFirstTimePlayer;
        [SerializeField, ShowIf("dontShowLabelOnFirstTimePlayer")] private Astrea.Character cellariusCharacter;
        [SerializeField] private bool showQuestionMarkBeforeDefeatingAstrea;
        [SerializeField] private TextMeshProUGUI textMesh;
        [SerializeField] private GameObject[] raycastsImage;

        [Header("Tweening")]
        [SerializeField] private Color defaultColor = new Color(0.7f, 0.6f, 0.41f);
        [SerializeField] private Color highlightColor = new Color(0.7f, 0.6f, 0.41f);

        [Header("Tweening")]
        [SerializeField] private float tweenDuration = 0.25f;

        private RectTransform rectTransform;

        /// <summary>
        /// Returns true as soon as one enabled condition holds. For example, with the demo toggle
        /// on and IsDemo true, it returns true without checking the character.
        /// </summary>
        private bool IsDontShowLabel()
        {
            if (dontShowLabelOnDemo && gameController.IsDemo)
                return true;

            // cellariusCharacter is read only when dontShowLabelOnFirstTimePlayer is set; a locked
            // character hides the label.
            if (dontShowLabelOnFirstTimePlayer && !cellariusCharacter.CharacterProgression.CharacterUnlocked)
                return true;

            return false;
        }

        private RectTransform GetRectTransform()
        {
            // Lazily caches the first RectTransform found. GetComponentInChildren checks this
            // GameObject before its children, so on a UI object it returns the object's own
            // RectTransform.
            if (rectTransform == null)
                rectTransform = GetComponentInChildren<RectTransform>();

            return rectTransform;
        }

        private void Start()
        {
            
        }

        public void SetLabelVisible(bool isVisible)
        {
            if (IsDontShowLabel())
                return;

            showLabel = isVisible;
            // Calls Unity's OnValidate editor callback directly, so runtime visibility changes use
            // the same fade and raycast toggling as Inspector edits.
            OnValidate();
        }

        public void SetHighlight(bool isHighlighted)
        {
            if (IsDontShowLabel())
                return;

            if (isHighlighted)
                TweenColor(highlightColor);
            else
                TweenColor(defaultColor);
        }

        /// <summary>
        /// Runs in the editor when Inspector values change, and when SetLabelVisible calls it. This
        /// alpha tween has no SetUpdate(true), so it follows scaled time.
        /// </summary>
        private void OnValidate()
        {
            if (IsDontShowLabel())
                return;

            if (textMesh != null)
            {
                DOTween.To(() => textMesh.alpha,
                           alpha => textMesh.alpha = alpha,
                           showLabel ? 1f : 0f, // Target
                           1f)                  // Duration
                        .SetAs(new TweenParams()
                        .SetLoops(1)
                        .SetEase(Ease.OutQuad));

                // This check sits inside the textMesh block, so the raycast objects are toggled
                // only when textMesh is assigned.
                if (raycastsImage != null)
                {
                    for (int i = 0; i < raycastsImage.Length; i++)
                    {
                        raycastsImage[i].SetActive(showLabel);
                    }
                }
            }
        }

        private void TweenColor(Color color)
        {
            if (IsDontShowLabel())
                return;

            if (textMesh.color != color)
            {
                DOTween.To(() => textMesh.color,
                           value => textMesh.color = value,
                           color, // Target
                           tweenDuration) // Duration
                        .SetAs(new TweenParams()
                        .SetLoops(1)
                        .SetEase(Ease.OutQuad));
            }

        }
        
        public void CheckShowQuestionMarkBeforeDefeatingAstrea(string localizedText)
        {
            // With the flag off, the given text is shown as is; with it on, the save state
            // decides.
            if (showQuestionMarkBeforeDefeatingAstrea)
            {
                if (ReferenceSingleton<Astrea.AssetsReference>.Instance.SaveSystem.IsAstreaLevelTwoUnlockedOnMoonie())
                {
                    textMesh.SetText(localizedText);
                }
                else
                {
                    // The question-mark text is applied through InvokeAfterFrame rather than
                    // immediately, and localizedText is not used in this branch.
                    InvokeAlternatives.InvokeAfterFrame(this, () =>
                    {
                        textMesh.SetText(ReferenceSingleton<Astrea.LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes());
                    });
                }
            }
            else
            {
                textMesh.SetText(localizedText);
            }
        }
    }

}
