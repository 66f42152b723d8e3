/*
 * Animates one settings tab label between a default and a highlighted look, and reports clicks to
 * a shared SettingsTabCursor. SetHighlight picks a target color and scale, then starts DOTween
 * tweens on the label text and the rect transform. Both tweens use SetUpdate(true), so they run on
 * unscaled time and still play while Time.timeScale is zero. Start records the rect's scale as the
 * unhighlighted scale. SetIndexTab sets the index that OnClick passes to the cursor.
 */
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalreNia
{
    public class SettingsTabItem : MonoBehaviour
    {
        [Header("Tweening")]
        [SerializeField] private Color defaultColor = new Color(0.7f, 0.6f, 0.41f);
        [SerializeField] private Color highlightColor = new Color(0.7f, 0.6f, 0.41f);

        [Header("Tweening")]
        [SerializeField] private float tweenDuration = 0.25f;
        [SerializeField] private Vector3 tweenScaleTo = new Vector3(1.2f, 1.2f, 1f);
        /// <summary>
        /// Start overwrites this with the rect's actual scale. The Vector3.one default only matters
        /// if SetHighlight(false) runs before Start.
        /// </summary>
        private Vector3 tweenScaleFrom = Vector3.one;

        [Header("Mobile Controller")]
        [SerializeField] private Vector3 tweenScaleToMobileController = new Vector3(1.3f, 1.3f, 1f);
        [SerializeField] private Vector3 tweenScaleFromMobileController = new Vector3(1.1f, 1.1f, 1f);

        [SerializeField] private bool showLabel;
        [SerializeField] private TextMeshProUGUI textMesh;

        [SerializeField] private RectTransform rectTransform;
        [Header("Tab Cursor")]
        [SerializeField] private SettingsTabCursor settingsTabCursor;
        [SerializeField] private int indexTab;

        public void SetIndexTab(int value)
        {
            indexTab = value;
        }

        private void Start()
        {
            tweenScaleFrom = rectTransform.localScale;
        }

        public void SetHighlight(bool isHighlighted)
        {
            if (isHighlighted) 
            {
                TweenColor(highlightColor);
                TweenScale(tweenScaleTo);
            }
            else
            {
                TweenColor(defaultColor);
                TweenScale(tweenScaleFrom);
            }
        }

        private void TweenColor(Color color)
        {
            // Skips starting a tween when the text already has the target color, so repeated
            // highlight calls add no redundant color tween.
            if (textMesh.color != color)
            {
                DOTween.To(() => textMesh.color,
                           value => textMesh.color = value,
                           color, // Target
                           tweenDuration) // Duration
                    .SetAs(new TweenParams()
                    .SetLoops(1)
                    .SetEase(Ease.OutQuad))
                    .SetUpdate(true);
            }
        }

        private void TweenScale(Vector3 scale)
        {
            // Unlike the color tween, scale has no equality check, so each call starts a new scale
            // tween with the same duration and OutQuad ease.
            rectTransform.DOScale(scale, tweenDuration)
                    .SetAs(new TweenParams()
                    .SetLoops(1)
                    .SetEase(Ease.OutQuad))
                    .SetUpdate(true);
        }

        public void OnClick()
        {
            // Reports this tab's indexTab, as set by SetIndexTab or the Inspector, to the shared
            // cursor.
            settingsTabCursor.SetItemCursor(indexTab);
        }
    }

}
