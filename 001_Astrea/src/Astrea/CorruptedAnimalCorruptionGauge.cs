/*
 * Drives the on-screen corruption and over-corruption bars for one corrupted animal. The stats
 * component calls Initialize once and then UpdateCorruptionGauge after each change. Each bar is an
 * Image fill animated over fillDuration along fillCurve, with a matching text readout. Either bar
 * can be hidden, which paints it black, fills it and shows question marks. A starting corruption
 * of 999 switches the corruption bar to an infinity display that later updates leave alone. When
 * over-corruption reaches its maximum and the enemy is not defeated, the gauge latches
 * OverCorrupted and queues the over-corrupted sequence; only an update reporting zero
 * over-corruption clears the latch.
 */
using System;
using DG.Tweening;
using FMODUnity;
using GalreNia;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class CorruptedAnimalCorruptionGauge : MonoBehaviour
    {
        /// <summary>
        /// When true, the corruption bar fills from the right and its text counts the purified
        /// amount (maximum minus current) instead of the remaining corruption.
        /// </summary>
        [Header("Direction")]
        [SerializeField]
        bool purifyIncreasing;

        [Header("Fill Animation")]
        [SerializeField] float fillDuration;
        [SerializeField] AnimationCurve fillCurve;


        [Header("Components")]
        [SerializeField] CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;
        [SerializeField] GameObject corruptedAnimalGo;
        [SerializeField] CorruptionStats corruptionStats;

        [Header("Components Corruption Gauge")]
        [SerializeField] Image gaugeFill;
        [SerializeField] TextMeshProUGUI corruptionAmountText;

        [Header("Components Overcorrupted Gauge")]
        [SerializeField] Image overCorruptedGaugeFill;
        [SerializeField] TextMeshProUGUI overCorruptedAmountText;

        /// <summary>
        /// Taken from the starting corruption in Initialize, so a full bar equals the enemy's
        /// corruption at that moment; after that only ModifyMaxCorruptionAnimatedFill changes it.
        /// </summary>
        private float maxCorruption;
        private float maxOverCorruption;
        [ShowNonSerializedField]
        private bool overCorrupted;
        private bool hideCorruption;
        private bool hideOverCorruption;
        private bool infinityCorruption;

        public bool OverCorrupted => overCorrupted;

        /// <summary>
        /// Sets the fill direction and both maxima and unhides both bars. At battle start it snaps
        /// to a full corruption bar and an empty over-corruption bar; otherwise it animates to the
        /// given state.
        /// </summary>
        public void Initialize(float startingCorruption, float maxOverCorruption, bool startBattleInitialize)
        {
            if (purifyIncreasing)
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Right;
            else
                gaugeFill.fillOrigin = (int)Image.OriginHorizontal.Left;

            // The starting value doubles as the maximum, so the bar begins full.
            maxCorruption = startingCorruption;
            this.maxOverCorruption = maxOverCorruption;
            gameObject.SetActive(true);

            ToggleHideCorruption(false);
            ToggleHideOverCorruption(false);

            // Runs before the text updates below, which check infinityCorruption and so leave the
            // ∞ text in place.
            CheckInfinityCorruption(startingCorruption);

            if (startBattleInitialize)
            {
                gaugeFill.fillAmount = 1;
                overCorruptedGaugeFill.fillAmount = 0;

                UpdateCorruptionText(startingCorruption);
                UpdateOverCorruptionText(0);
            }
            else
                UpdateCorruptionGauge(startingCorruption, 0);
        }

        /// <summary>
        /// Animates both bars and fires the over-corrupted sequence on the update where
        /// over-corruption first equals its maximum. Example: with a maximum of 3 and no latch, an
        /// update with 3 sets the latch and enqueues OverCorruptedCoroutine. Later updates with 3
        /// do nothing more until one arrives with 0.
        /// </summary>
        public void UpdateCorruptionGauge(float currentCorruption, float currentOverCorruption)
        {
            Debug.Log("currentCorruption: " + currentCorruption);
            Debug.Log("currentOverCorruption: " + currentOverCorruption);
            if (currentOverCorruption == 0)
            {
                Debug.Log("currentOverCorruption == 0 -> TRUE");
                overCorrupted = false;
            }

            // A hidden bar is hidden again on each update instead of being animated. An infinite
            // bar is left full with its ∞ text.
            if (!hideCorruption && !infinityCorruption)
            {
                FillAnimation(gaugeFill, currentCorruption, maxCorruption);
                UpdateCorruptionText(currentCorruption);
            }
            else if (hideCorruption)
            {
                ToggleHideCorruption(true);
            }

            Debug.Log("OVERCORRUPTION: currentOverCorruption " + currentOverCorruption + ", overCorrupted " + overCorrupted);
            // A defeated enemy never triggers over-corruption, even at the maximum.
            if (!corruptionStats.IsDefeated())
            {
                Debug.Log("OVERCORRUPTION: !corruptionStats.IsDefeated() -> TRUE");
                // The equality test works because the stats component caps over-corruption at the
                // maximum whenever it grows.
                if (currentOverCorruption == maxOverCorruption && !overCorrupted)
                {
                    Debug.Log("currentOverCorruption == maxOverCorruption && !overCorrupted -> TRUE");
                    overCorrupted = true;
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(corruptedAnimalOverCorruption.OverCorruptedCoroutine());
                    ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
                    ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnEnemyOverCorruptedOmens(corruptedAnimalGo);
                    ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.EnemyOvercorruptedActiveCompanionEffectWithSource(corruptedAnimalGo);
                }
            }

            if (!hideOverCorruption)
            {
                FillAnimation(overCorruptedGaugeFill, currentOverCorruption, maxOverCorruption);
                UpdateOverCorruptionText(currentOverCorruption);
            }
            else
            {
                ToggleHideOverCorruption(true);
            }
        }

        /// <summary>
        /// Tweens gauge.fillAmount from its current value to currentAmount / maxAmount; for
        /// example, 6 of 12 gives a target of 0.5. It returns early while the object is inactive in
        /// the hierarchy, because a coroutine cannot start there, and the bar keeps its old fill.
        /// </summary>
        private void FillAnimation(Image gauge, float currentAmount, float maxAmount, Action afterFillAction = null)
        {
            if (!gameObject.activeInHierarchy)
                return;

            float startingFill = gauge.fillAmount;
            float targetFill = currentAmount / maxAmount;
            // startingFill is captured once, so each step lerps between fixed endpoints by the
            // curve value v instead of compounding.
            StartCoroutine(CoroutineUtility.CurveRoutine(fillDuration, fillCurve, (t, v) => gauge.fillAmount = UnityEngine.Mathf.Lerp(startingFill, targetFill, v),
                () => afterFillAction?.Invoke()));
        }

        /// <summary>
        /// Example: with purifyIncreasing and a maximum of 20, a current value of 15 shows "5 /
        /// 20". Nothing is written while infinite, which keeps the ∞ text.
        /// </summary>
        private void UpdateCorruptionText(float currentCorruption)
        {
            float corruptionTextAmount = currentCorruption;
            if (purifyIncreasing)
                corruptionTextAmount = maxCorruption - currentCorruption;

            if (!infinityCorruption)
                corruptionAmountText.SetText(string.Format("{0} / {1}", corruptionTextAmount, maxCorruption));
        }
        
        private void UpdateOverCorruptionText(float currentOverCorruption)
        {
            overCorruptedAmountText.SetText(string.Format("{0}/{1}", currentOverCorruption, maxOverCorruption));
        }

        /// <summary>
        /// Hiding shows a full black bar with "? ? ?". Unhiding only restores the white colour and
        /// the flag, so the fill and text stay as they were until the next update rewrites them.
        /// </summary>
        public void ToggleHideCorruption(bool hide)
        {
            gaugeFill.color = hide ? Color.black : Color.white;
            hideCorruption = hide;

            if (hide)
            {
                gaugeFill.fillAmount = 1;
                corruptionAmountText.SetText("? ? ?");
            }
        }

        public void ToggleHideOverCorruption(bool hide)
        {
            overCorruptedGaugeFill.color = hide ? Color.black : Color.white;
            hideOverCorruption = hide;

            if (hide)
            {
                overCorruptedGaugeFill.fillAmount = 1;
                overCorruptedAmountText.SetText("? ? ?");
            }
        }
        
        /// <summary>
        /// Changes only the stored maximum and shakes the over-corruption visuals; the next
        /// UpdateCorruptionGauge call redraws the bar.
        /// </summary>
        public void ModifyMaxOverCorruption(float newMaxOverCorruption)
        {
            maxOverCorruption = newMaxOverCorruption;
            corruptedAnimalOverCorruption.ShakeOverCorruptionAction();
            corruptedAnimalOverCorruption.ShakeOverCorruptionGauge();
        }

        /// <summary>
        /// 999 is the sentinel for infinite corruption: the text becomes ∞ and the bar is full. Any
        /// other value clears the flag.
        /// </summary>
        private void CheckInfinityCorruption(float startingCorruption)
        {
            infinityCorruption = startingCorruption == 999f;

            if (infinityCorruption)
            {
                corruptionAmountText.SetText("∞");
                gaugeFill.fillAmount = 1;
            }
        }

        /// <summary>
        /// Replaces the maximum and animates over the base duration plus extraFillDuration, shaking
        /// the gauge and the animal's skeleton for the same time. The text counts up from 0 to
        /// currentCorruption with the curve value; for example, 10 shows 5 at v = 0.5. When the bar
        /// is hidden, only the new maximum and the shakes apply.
        /// </summary>
        public void ModifyMaxCorruptionAnimatedFill(float currentCorruption, float newMaxCorruption, float extraFillDuration, bool changingToInfinityCorruption)
        {
            maxCorruption = newMaxCorruption;

            float totalFillDuration = fillDuration + extraFillDuration;
            CoroutineUtility.ShakeRoutine(this, transform, totalFillDuration, 5);
            CoroutineUtility.ShakeRoutine(this, corruptedAnimalGo.GetComponent<SpriteControl>().AnimationSkeletonTransform, totalFillDuration, 0.2f);

            if (!hideCorruption)
            {
                float startingFill = gaugeFill.fillAmount;
                float targetFill = currentCorruption / newMaxCorruption;

                // Passing the new maximum makes infinity apply only when that maximum is 999.
                if (changingToInfinityCorruption)
                    CheckInfinityCorruption(newMaxCorruption);
                else
                    infinityCorruption = false;
                

                StartCoroutine(CoroutineUtility.CurveRoutine(totalFillDuration, fillCurve, (t, v) => 
                {
                    // In infinity mode the text is not rewritten, so the ∞ set above stays.
                    if (!changingToInfinityCorruption)
                        UpdateCorruptionText(UnityEngine.Mathf.RoundToInt(v * currentCorruption));

                    gaugeFill.fillAmount = UnityEngine.Mathf.Lerp(startingFill, targetFill, v);
                }));
            }
        }

        /// <summary>
        /// Stores the new maximum and always drains the bar to empty. Over the same duration, the
        /// text counts from 0 up to currentOverCorruption.
        /// </summary>
        public void ModifyMaxOverCorruptionAnimatedFill(float currentOverCorruption, float newMaxOverCorruption, float extraFillDuration)
        {
            maxOverCorruption = newMaxOverCorruption;

            if (!hideOverCorruption)
            {
                float totalFillDuration = fillDuration + extraFillDuration;

                float startingFill = overCorruptedGaugeFill.fillAmount;
                int targetFill = 0;

                StartCoroutine(CoroutineUtility.CurveRoutine(totalFillDuration, fillCurve, (t, v) =>
                {
                    UpdateOverCorruptionText(UnityEngine.Mathf.RoundToInt(v * currentOverCorruption));
                    overCorruptedGaugeFill.fillAmount = UnityEngine.Mathf.Lerp(startingFill, targetFill, v);
                }));
            }
        }
    }
}
