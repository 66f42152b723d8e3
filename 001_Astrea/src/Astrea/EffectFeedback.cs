/*
 * Shows a floating popup for an applied effect. Initialize moves this pooled object onto the
 * feedback canvas at the unit's position, fills the label and icon from the Effect, and starts a
 * curve-driven zoom of the icon. The same call schedules two delayed actions: one fades the icon
 * and text to zero after delayToFade, and the other hands the object back to the PoolHandler after
 * delayToStore. The fade is only seen in full when delayToStore covers delayToFade plus
 * fadeDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GalreNia;
using GalreNia.Variables;
using UnityEngine.Events;

namespace Astrea
{
    public class EffectFeedback : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField]
        private AnimationCurve zoomCurve;
        [SerializeField]
        private float zoomDuration;
        [SerializeField]
        private float zoomAmount;

        [SerializeField]
        private AnimationCurve fadeCurve;
        [SerializeField]
        private float delayToFade;
        [SerializeField]
        private float fadeDuration;

        [SerializeField]
        private float delayToStore;

        [SerializeField]
        private Image effectImage;
        [SerializeField]
        private TextMeshProUGUI feedbackText;

        [Header("Assets")]
        [SerializeField]
        private TransformReference purifyCorruptFeedbackCanvasTransformReference;

        public void Initialize(Effect effect, Vector3 unitPosition)
        {
            transform.SetParent(purifyCorruptFeedbackCanvasTransformReference.value);
            transform.position = unitPosition.ZeroZ();
            // SetParent keeps the world transform, which can leave a scaled localScale under the
            // canvas, so the scale is reset after parenting.
            transform.localScale = Vector3.one;

            feedbackText.SetText(effect.GetEffectName());

            // The colour comes from the shared colour reference when it is enabled, otherwise from
            // the effect's own colour.
            Color color = effect.EnableColorReference ? effect.EffectColorReference.Value : effect.EffectColor;

            // The text is always tinted, but the icon is tinted only when ApplyColorToActionIcon
            // is set, otherwise it stays white. These assignments also overwrite whatever colour
            // an earlier use left on a pooled object.
            effectImage.color = effect.ApplyColorToActionIcon ? color : Color.white;
            feedbackText.color = color;

            effectImage.sprite = effect.EffectSprite;

            Vector3 targetZoom = Vector3.one * zoomAmount;
            // LerpUnclamped lets curve values above 1 overshoot the target. For example, with
            // zoomAmount 1.5 and a curve value of 1.2, the scale is 1 + 0.5 × 1.2 = 1.6.
            StartCoroutine(CoroutineUtility.CurveRoutine(zoomDuration, zoomCurve,
                (float t, float v) => { effectImage.transform.localScale = Vector3.LerpUnclamped(Vector3.one, targetZoom, v); }));

            InvokeAlternatives.Invoke(this, delayToFade, () =>
            {

                StartCoroutine(effectImage.FadeSprite(0f,
                    fadeDuration, fadeCurve));
                StartCoroutine(feedbackText.FadeSprite(0f, fadeDuration, fadeCurve));
            });

            InvokeAlternatives.Invoke(this, delayToStore, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }
    }
}
