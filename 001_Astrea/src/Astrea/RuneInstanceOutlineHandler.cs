/*
 * Drives the outline shader's "_Brightness" property on a rune's UI image. It switches between
 * per-instance copies of the highlight, must-use and normal outline materials. The materials are
 * cloned once in Awake. UpdateOutlineAndMustUse chooses the material and zeroes its brightness.
 * ToggleOutline and the action animation then tween brightness toward a resting value, which
 * depends on mustUse. shineCoroutine tracks the running tween so that a new one can stop it first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class RuneInstanceOutlineHandler : ActionInstanceOutlineHandler
    {
        #region Fields
        [Header("Texture Outline")]
        [SerializeField] protected float defaultOutlineBrightness;
        /// <summary>
        /// The resting brightness used instead of defaultOutlineBrightness while the rune is in the
        /// must-use state.
        /// </summary>
        [SerializeField] private float mustUseDefaultBrightness;
        /// <summary>
        /// The peak brightness reached by the action animation before it falls back to the resting
        /// value.
        /// </summary>
        [SerializeField] protected float shinyOutlineBrightness;

        [Header("Components")]
        [SerializeField] protected Image outlineImage;
        /// <summary>
        /// Holds the current brightness tween. It is cleared when a tween finishes, so a non-null
        /// value means one may still be running.
        /// </summary>
        protected Coroutine shineCoroutine;
        #endregion

        #region Public Methods
        /// <summary>
        /// Instantiate clones each material asset, so later SetFloat calls change only this rune's
        /// copy and not the shared asset.
        /// </summary>
        void Awake()
        {
            playerDiceOutlineRuntime = Instantiate(playerDiceOutline);
            mustUseOutlineRuntime = Instantiate(mustUseOutline);
            highlightOutlineRuntime = Instantiate(highlightOutline);

            outlineImage.material.SetFloat("_Brightness", 0);
        }

        public void HighlightRuneInstance()
        {
            outlineImage.material = highlightOutlineRuntime;
        }

        public void RemoveHighlightRuneInstance()
        {
            // Order matters here. UpdateOutlineAndMustUse swaps the material and sets brightness
            // to 0, and the next line raises it to the resting value. In the reverse order the
            // outline would end dark.
            UpdateOutlineAndMustUse();
            outlineImage.material.SetFloat("_Brightness", mustUse ? mustUseDefaultBrightness : defaultOutlineBrightness);
        }

        /// <summary>
        /// Refreshes mustUse through the base class, then selects the matching runtime material.
        /// Brightness starts at 0 in both cases, so the outline stays hidden until ToggleOutline
        /// raises it.
        /// </summary>
        public override void UpdateOutlineAndMustUse()
        {
            base.UpdateOutlineAndMustUse();
            if (mustUse)
            {
                outlineImage.material = mustUseOutlineRuntime;
                outlineImage.material.SetFloat("_Brightness", 0);
            }
            else
            {
                outlineImage.material = playerDiceOutlineRuntime;
                outlineImage.material.SetFloat("_Brightness", 0);
            }
        }

        public override void ToggleOutline(bool toggle, bool animation = true)
        {
            // Returns early on an inactive object, because Unity cannot start coroutines there.
            // The outline then keeps whatever brightness it had.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (!animation)
            {
                // The target is mustUse ? mustUseDefaultBrightness : defaultOutlineBrightness when
                // toggling on, and 0 when toggling off. It is set immediately on
                // materialForRendering, the material Unity UI actually draws.
                outlineImage.materialForRendering.SetFloat("_Brightness", toggle ? mustUse ? mustUseDefaultBrightness : defaultOutlineBrightness : 0);
                return;
            }

            if (shineCoroutine != null)
            {
                // StopAllCoroutines stops every coroutine on this component, including a running
                // ActionBrightnessAnimation, not only the tracked tween.
                StopAllCoroutines();
                shineCoroutine = null;
            }

            Material material = outlineImage.material;

            // The current rendered brightness is the starting point, so a toggle that reverses a
            // tween in progress continues from where it is instead of jumping.
            float startValue = outlineImage.materialForRendering.GetFloat("_Brightness");
            float targetValue = toggle ? mustUse ? mustUseDefaultBrightness : defaultOutlineBrightness : 0f;

            // This is a 0.2-second curve from startValue to targetValue. The completion callback
            // clears shineCoroutine so the next toggle knows nothing is running.
            shineCoroutine = StartCoroutine(
                CoroutineUtility.CurveRoutine(0.2f,
                (t, v) =>
                {
                    float currentValue =
                        Mathf.Lerp(startValue, targetValue, v);
                    outlineImage.materialForRendering.SetFloat("_Brightness", currentValue);
                },
                delegate
                {
                    shineCoroutine = null;
                })
            );
        }

        /// <summary>
        /// Only the tracked coroutine is stopped before the pulse restarts.
        /// </summary>
        protected override void PlayActionBrightnessAnimation()
        {
            if (shineCoroutine != null)
            {
                StopCoroutine(shineCoroutine);
            }

            shineCoroutine = StartCoroutine(ActionBrightnessAnimation());
        }
        #endregion

        #region Coroutines
        /// <summary>
        /// Pulses the outline while the action instance is not discarding: shake, ramp up to
        /// shinyOutlineBrightness, hold, ramp back down to the resting value. All durations and
        /// curves come from the inherited references.
        /// </summary>
        private IEnumerator ActionBrightnessAnimation()
        {
            if (!actionInstance.Discarding)
            {
                Shake();

                Material material = outlineImage.material;

                float startValue = outlineImage.material.GetFloat("_Brightness");
                float targetValue = shinyOutlineBrightness;

                yield return StartCoroutine(
                    CoroutineUtility.CurveRoutine(brightnessOnDurationReference.Value,
                    brightnessOnCurveReference.Value,
                    (t, v) =>
                    {
                        float currentValue =
                            Mathf.Lerp(startValue, targetValue, v);
                        outlineImage.material.SetFloat("_Brightness", currentValue);
                    })
                );

                yield return new WaitForSeconds(brightnessStayBrightDurationReference.Value);

                // The resting value is picked after the hold, so a mustUse change during the
                // ramp-up is reflected in where the outline settles.
                float brightnessValue = defaultOutlineBrightness;
                if (mustUse)
                {
                    brightnessValue = mustUseDefaultBrightness;
                }
                startValue = shinyOutlineBrightness;
                targetValue = brightnessValue;

                yield return StartCoroutine(
                    CoroutineUtility.CurveRoutine(brightnessOffDurationReference.Value,
                    brightnessOffCurveReference.Value,
                    (t, v) =>
                    {
                        float currentValue =
                            Mathf.Lerp(startValue, targetValue, v);
                        outlineImage.material.SetFloat("_Brightness", currentValue);
                    })
                );

                // After three frames the final value is written again explicitly, so brightness
                // ends exactly at the resting value whatever the last curve step produced.
                yield return InvokeAlternatives.WaitForFrames(3);

                outlineImage.material.SetFloat("_Brightness", brightnessValue);

                shineCoroutine = null;
            }
        }
        #endregion
    }
}
