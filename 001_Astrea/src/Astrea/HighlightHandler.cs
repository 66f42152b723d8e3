/*
 * Animates one float shader property on a sprite renderer through a shared MaterialPropertyBlock.
 * The value eases from the block's current value to a target over a duration, shaped by a curve.
 * Awake must run before any animation call, because the block is created there.
 */
using UnityEngine;
using System;
using Febucci.UI;
using DG.Tweening;
using GalreNia.Variables;

namespace Astrea
{
    public class HighlightHandler : MonoBehaviour
    {
        [Header("Highlight")]
        [SerializeField] protected SpriteRenderer highlightSpriteRenderer;
        [SerializeField] private FloatReference highlightDurationReference;
        [SerializeField] private AnimationCurveReference highlightCurveReference;
        /// <summary>
        /// Shared with subclasses. Each animation step writes through this block, so the next
        /// animation starts from the last value written.
        /// </summary>
        protected MaterialPropertyBlock mpb;
        private float highlightDuration => highlightDurationReference.Value;
        private AnimationCurve highlightCurve => highlightCurveReference.Value;

        private void Awake()
        {
            mpb = new MaterialPropertyBlock();
        }

        protected void HighLightAnimation(string property, float finalValue, Action afterHighlightAction = null)
        {
            HighLightAnimation(property, finalValue, highlightDuration, afterHighlightAction);
        }

        protected void HighLightAnimation(string property, float finalValue, float highlightDurationCustom, Action afterHighlightAction = null)
        {
            float startingValue = mpb.GetFloat(property);

            // The curve output v, not the elapsed time t, drives the lerp. For example, from 0 to
            // 2 with v = 0.5 gives 1. The optional action is handed to the routine together with
            // the duration and curve.
            StartCoroutine(CoroutineUtility.CurveRoutine(highlightDurationCustom, highlightCurve, (t, v) => highlightSpriteRenderer.SetRendererFloat(mpb, property, Mathf.Lerp(startingValue, finalValue, v)), afterHighlightAction));
        }
    }
}
