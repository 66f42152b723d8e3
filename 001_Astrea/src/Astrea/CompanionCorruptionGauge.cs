/*
 * Shows a companion's corruption as an animated UI fill bar and a "value / max" label. Initialize
 * sets the fill direction and starts the bar empty. The two update methods tween the fill toward
 * current/max and refresh the label. maxCorruption is shared state: Initialize or
 * UpdateMaxCorruption sets it, and every later update reads it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class CompanionCorruptionGauge : MonoBehaviour
    {
        [Header("Direction")]
        [SerializeField] private bool purifyDecreasing = true;

        [Header("Fill Animation")]
        [SerializeField] private float fillDuration;
        [SerializeField] private AnimationCurve fillCurve;

        [Header("Components Corruption Gauge")]
        [SerializeField] private Image gaugeFill;
        [SerializeField] private TextMeshProUGUI corruptionAmountText;

        /// <summary>
        /// The fill ratio divides by this value, so Initialize or UpdateMaxCorruption must set a
        /// nonzero max before UpdateCorruptionGauge is called.
        /// </summary>
        private float maxCorruption;

        /// <summary>
        /// Starts empty: fill 0 and the label for 0 corruption, which reads "max / max" when
        /// purifyDecreasing is set.
        /// </summary>
        public void Initialize(int companionMaxCorruption)
        {
            if(purifyDecreasing)
            {
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Right;
            }
            else
            {           
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Left;
            }
            maxCorruption = companionMaxCorruption;

            gaugeFill.fillAmount = 0;
            UpdateCorruptionText(0);
        }

        /// <summary>
        /// Stores the new max before animating, so the tween's target already uses it.
        /// </summary>
        public void UpdateMaxCorruption(float currentCorruption, int companionMaxCorruption)
        {
            maxCorruption = companionMaxCorruption;
            FillAnimation(gaugeFill, currentCorruption, maxCorruption);
            UpdateCorruptionText(currentCorruption);
        }

        public void UpdateCorruptionGauge(float currentCorruption)
        {
            FillAnimation(gaugeFill, currentCorruption, maxCorruption);
            UpdateCorruptionText(currentCorruption);
        }

        /// <summary>
        /// Tweens from whatever fill the bar shows at call time toward current/max, along fillCurve
        /// over fillDuration. Example: max 10 and current 3 give a target of 0.3.
        /// </summary>
        private void FillAnimation(Image gauge, float currentAmount, float maxAmount)
        {
            float startingFill = gauge.fillAmount;
            float targetFill = currentAmount / maxAmount;

            StartCoroutine(CoroutineUtility.CurveRoutine(fillDuration, fillCurve, (t, v) =>
             gauge.fillAmount = Mathf.Lerp(startingFill, targetFill, v)));
        }

        /// <summary>
        /// With purifyDecreasing, max 10 and current 3 display "7 / 10"; otherwise they display "3
        /// / 10".
        /// </summary>
        private void UpdateCorruptionText(float currentCorruption)
        {
            float corruption = currentCorruption;

            if (purifyDecreasing)
            {
                corruption = maxCorruption - currentCorruption;
            }      
            corruptionAmountText.SetText($"{corruption.ToString()} / {maxCorruption.ToString()}");
        }
    }
}
