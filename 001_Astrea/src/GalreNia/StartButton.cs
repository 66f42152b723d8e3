/*
 * Plays the title screen's transition when start is pressed: it shows the cursor's item labels,
 * shrinks the logo and slides it to a marker's anchored position, fades the prompt text out, then
 * deactivates its own GameObject. Each part is skipped when its reference is unassigned.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace GalreNia
{
    public class StartButton : MonoBehaviour
    {
        [SerializeField] private TitleMenuCursor cursor = null;
        [SerializeField] private RectTransform titleLogoImage = null;
        [SerializeField] private TextMeshProUGUI pressStartText = null;

        [Header("Tweening")]
        [SerializeField] private RectTransform tweenToPosition = null;
        [SerializeField] private Vector3 tweenToScale = new Vector3(0.17f,0.17f,1);

        private const float UI_CONVERSION_FACTOR = 0.0046f; // Conversion factor for UI world position -> anchoredPosition.
        private const float GIZMOS_RADIUS = 0.23f;

        public void ShowLabels()
        {
            if(cursor != null)
                cursor.SetItemLabelsVisible(true);

            if (titleLogoImage != null)
            {
                // The scale and position tweens both last one second with OutQuad easing, so they
                // run together.
                titleLogoImage.DOScale(tweenToScale, 1).SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad));

                DOTween.To
                (() => titleLogoImage.anchoredPosition,
                v => titleLogoImage.anchoredPosition = v,
                tweenToPosition.anchoredPosition, 1).SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad));
            }

            if (pressStartText != null)
            {
                // Once alpha reaches 0 the text component is also disabled.
                DOTween.To
                (() => pressStartText.alpha,
                alpha => pressStartText.alpha = alpha,
                0, 1).SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad)).OnComplete(() => pressStartText.enabled = false);
            }

            // This runs right after the tweens are started, not when they finish.
            gameObject.SetActive(false);


        }


        private void OnDrawGizmosSelected()
        {
            if(tweenToPosition!=null && titleLogoImage!=null)
            {
                Gizmos.color = Color.magenta;

                // Draws an arrow from the logo's current world position to the target marker.
                Evvatia.Gizmos.DrawArrowFromTo(titleLogoImage.position, tweenToPosition.position, 0.25f, 20f);
            }
        }
    }
}
