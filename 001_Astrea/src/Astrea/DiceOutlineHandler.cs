/*
 * Drives a dice outline shader in two ways: it sets an extra outline layer color to one of the
 * material's three palette colors or to transparent, and it pulses one channel of the
 * _OutlineIntensity vector up to a highlight value and back. Every entry point first resolves the
 * material, preferring the one returned by MitemexShaderReferenceManager over the serialized one.
 * A pulse is a single coroutine that ramps up, holds, ramps down to normalBrightnessVector and
 * then clears its handle. Starting a new pulse stops the running one, and the new pulse ramps from
 * whatever intensity is current.
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    public class DiceOutlineHandler : MonoBehaviour
    {
        /// <summary>
        /// The three durations and two curves below shape the pulse phases in order: ramp up, hold,
        /// ramp down.
        /// </summary>
        [Header("Brightness Animation")]
        [SerializeField] private float highlightBrightness;
        [SerializeField] private Vector4 normalBrightnessVector;
        [SerializeField] private GalreNia.Variables.FloatReference brightnessOnDurationReference = default;
        [SerializeField] private GalreNia.Variables.AnimationCurveReference brightnessOnCurveReference = default;
        
        [SerializeField] private GalreNia.Variables.FloatReference brightnessStayBrightDurationReference = default;
        
        [SerializeField] private GalreNia.Variables.FloatReference brightnessOffDurationReference = default;
        [SerializeField] private GalreNia.Variables.AnimationCurveReference brightnessOffCurveReference = default;
        [Header("Outline Material")]
        [SerializeField] private Material outlineMaterial;

        /// <summary>
        /// Property IDs are hashed once and shared by all instances, so no string lookup happens on
        /// each SetColor or SetVector call.
        /// </summary>
        private static readonly int OutlineIntensity = Shader.PropertyToID("_OutlineIntensity");
        private static readonly int ExtraOutlineColor = Shader.PropertyToID("_ExtraOutlineColor");
        private static readonly int OutlineColor1 = Shader.PropertyToID("_OutlineColor1");
        private static readonly int OutlineColor2 = Shader.PropertyToID("_OutlineColor2");
        private static readonly int OutlineColor3 = Shader.PropertyToID("_OutlineColor3");

        /// <summary>
        /// Handle of the running pulse, null when none runs; it is used to stop a pulse before
        /// another starts.
        /// </summary>
        private Coroutine brightnessCoroutine;
        /// <summary>
        /// Intensity the current pulse ramps toward; it is reset to normalBrightnessVector when a
        /// pulse ends.
        /// </summary>
        private Vector4 brightnessTargetVector;

        /// <summary>
        /// Set only once a non-null material has been found, so the lookup repeats on each call
        /// until it succeeds and then never again.
        /// </summary>
        private bool outlineMaterialReferenceInitialized;

        private void Awake()
        {
            InitializeOutlineMaterialReference();
            // Puts the outline at the resting intensity, overwriting whatever value the material
            // held.
            outlineMaterial.SetVector(OutlineIntensity, normalBrightnessVector);
        }

        private void InitializeOutlineMaterialReference()
        {
            if (!outlineMaterialReferenceInitialized)
            {
                // If this returns null, the serialized outlineMaterial stays in use and the next
                // call asks again.
                Material outlineShader = MitemexShaderReferenceManager.GetOutlineShader();
                
                if (outlineShader != null)
                {
                    outlineMaterialReferenceInitialized = true;
                    outlineMaterial = outlineShader;
                }
            }
        }

        public void OnSetTransitionOutlineLayerColor(bool mustUse)
        {
            InitializeOutlineMaterialReference();
            // mustUse picks palette slot 2 instead of slot 1 as the extra layer color.
            Color color = outlineMaterial.GetColor(mustUse ? OutlineColor2 : OutlineColor1);
            outlineMaterial.SetColor(ExtraOutlineColor, color);
        }
        
        public void OnSetTransitionOutlineLayerYellowHighlightColor()
        {
            InitializeOutlineMaterialReference();
            Color color = outlineMaterial.GetColor(OutlineColor3);
            outlineMaterial.SetColor(ExtraOutlineColor, color);
        }

        public void OnSetTransitionOutlineLayerNoColor()
        {
            InitializeOutlineMaterialReference();
            // Fully transparent black, so the extra layer adds nothing visible.
            outlineMaterial.SetColor(ExtraOutlineColor, new Color(0f, 0f, 0f, 0f));
        }

        public void OnPlayActionBrightnessAnimation(bool mustUse)
        {
            if (mustUse)
            {
                PlayActionBrightnessAnimation(HighlightVectorEnum.MustUse);
            }
            else
            {
                PlayActionBrightnessAnimation(HighlightVectorEnum.Normal);
            }
        }

        /// <summary>
        /// Normal raises the x channel and MustUse raises the y channel. For example, a current
        /// intensity of (1,1,1,1), a highlightBrightness of 3 and MustUse give a target of
        /// (1,3,1,1).
        /// </summary>
        private void PlayActionBrightnessAnimation(HighlightVectorEnum highlightVectorEnum)
        {
            InitializeOutlineMaterialReference();
            Vector4 brightnessVector = outlineMaterial.GetVector(OutlineIntensity);

            switch (highlightVectorEnum)
            {
                case HighlightVectorEnum.MustUse:
                    // The untouched channels are copied from the live value, not from
                    // normalBrightnessVector, so a restart mid-pulse keeps them as they are.
                    brightnessTargetVector = new Vector4(brightnessVector.x, highlightBrightness,brightnessVector.z,brightnessVector.w);
                    break;
                case HighlightVectorEnum.Normal:
                    brightnessTargetVector = new Vector4(highlightBrightness, brightnessVector.y, brightnessVector.z, brightnessVector.w);
                    break;
                default:
                    brightnessTargetVector = new Vector4(brightnessVector.x, brightnessVector.y, brightnessVector.z, highlightBrightness);
                    break;
            }

            // Only one pulse runs at a time, and the replacement starts from the partly raised
            // intensity rather than snapping back.
            if (brightnessCoroutine != null)
            {
                StopCoroutine(brightnessCoroutine);
            }
            
            brightnessCoroutine = StartCoroutine(ActionBrightnessAnimation());
        }

        private IEnumerator ActionBrightnessAnimation()
        {
            InitializeOutlineMaterialReference();
            // Captured once, so the ramp-up blends from the value at start, for example partway
            // through a previous fade.
            Vector4 startingVector = outlineMaterial.GetVector(OutlineIntensity);
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOnDurationReference.Value,
                brightnessOnCurveReference.Value, (t, v) =>
                {
                    // The lambda's second argument is the blend factor: 0 leaves the start vector
                    // and 1 reaches the target.
                    outlineMaterial.SetVector(OutlineIntensity,Vector4.Lerp(startingVector, brightnessTargetVector, v));
                }));

            yield return new WaitForSeconds(brightnessStayBrightDurationReference.Value);

            yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOffDurationReference.Value,
                brightnessOffCurveReference.Value, (t, v) =>
                {
                    // The ramp-down ends at normalBrightnessVector, not at the vector the pulse
                    // started from.
                    outlineMaterial.SetVector(OutlineIntensity, Vector4.Lerp(brightnessTargetVector,normalBrightnessVector, v));
                }));
            // Three frames pass before the handle is cleared, so a pulse requested in that window
            // still stops this coroutine first.
            yield return InvokeAlternatives.WaitForFrames(3);
            brightnessTargetVector = normalBrightnessVector;
            brightnessCoroutine = null;
        }
        
        private enum HighlightVectorEnum
        {
            MustUse, Normal, Transition
        }
    }
}
