/*
 * Animates a pooled floating feedback label. PlayFeedback sets the text and optional icons to full
 * alpha, reparents the object under a shared feedback canvas at the unit's position, and moves it
 * upward along a curve. It then schedules a fade and a return to the pool. Subclasses call
 * PlayFeedback and can override FadeSprites to fade more graphics.
 */
using Astrea.RunModifiers;
using GalreNia.Variables;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class FeedbackInstance : MonoBehaviour
    {
        [Header("Movement")]
        [SerializeField] protected AnimationCurve movementCurve;

        [SerializeField] protected float movementDuration;
        [SerializeField] private float movementAmount;
        [SerializeField] protected AnimationCurve fadeCurve;
        [SerializeField] private float delayToFade;
        [SerializeField] protected float fadeDuration;
        [SerializeField] private float delayToStore;
        [SerializeField] private float startingPositionHeightAdjustment;

        [Header("Components")]
        [SerializeField] protected TransformReference feedbackCanvasTransformReference;

        [SerializeField] protected TextMeshProUGUI valueText;
        [SerializeField, HideIf(nameof(disableIconImage))]
        protected Image iconImage;

        [SerializeField, HideIf(nameof(disableIconImage))]
        protected Image shadowImage;

        [Header("Disable Sprite")]
        [SerializeField] private bool disableIconImage;
        
        protected void PlayFeedback(Vector3 unitPosition)
        {
            // Alpha is restored because a pooled instance may come back faded from an earlier
            // play.
            valueText.SetAlpha(1f);
            if (!disableIconImage)
            {
                iconImage.SetAlpha(1f);
                shadowImage.SetAlpha(1f);
            }

            transform.SetParent(feedbackCanvasTransformReference.value);
            transform.position = unitPosition.ZeroZ();
            transform.localScale = Vector3.one;
            // The position is set before this line reads it, so the rise starts
            // startingPositionHeightAdjustment above the unit.
            Vector3 startPosition = transform.position + Vector3.up * startingPositionHeightAdjustment;
            // With an adjustment of 0.5 and movementAmount 1 from y = 2, the path runs from 2.5 to
            // 3.5. LerpUnclamped lets curve values above 1 carry it past 3.5.
            Vector3 targetPosition = startPosition + Vector3.up * movementAmount;
            StartCoroutine(CoroutineUtility.CurveRoutine(movementDuration, movementCurve, (t, v) =>
            {
                transform.position = Vector3.LerpUnclamped(startPosition, targetPosition, v);
            }));
            // Both delays count from this call, so the fade can only finish before the object goes
            // to the pool when delayToStore is at least delayToFade plus fadeDuration.
            InvokeAlternatives.Invoke(this, delayToFade, () => { FadeSprites(); });
            InvokeAlternatives.Invoke(this, delayToStore, () => { ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject); });
        }

        protected virtual void FadeSprites()
        {
            StartCoroutine(valueText.FadeSprite(0f, fadeDuration, fadeCurve));
            if (!disableIconImage)
            {
                StartCoroutine(iconImage.FadeSprite(0f, fadeDuration, fadeCurve));
                StartCoroutine(shadowImage.FadeSprite(0f, fadeDuration, fadeCurve));
            }
        }
    }
}
