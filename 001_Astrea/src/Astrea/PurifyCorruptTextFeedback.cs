/*
 * Shows the floating number over a unit when it is purified or corrupted, or when such a change is
 * blocked. Each public entry point first sets the icon, shadow and text from the purify or corrupt
 * action's data. It then runs the shared motion: the base feedback, a random sideways drift and a
 * zoom. Purify and corrupt plays also spawn a VFX and shake the screen. Block plays set a counter
 * text and play a blocked sound.
 */
using Astrea.BattleActions;
using Febucci.UI;
using Synolin.NaughtyDotween;
using GalreNia.DataManagement;
using GalreNia.Events;
using NaughtyAttributes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class PurifyCorruptTextFeedback : FeedbackInstance
    {
        /// <summary>
        /// Localization key of the word shown in the main value text when a change is blocked.
        /// </summary>
        private const string blockedID = "Blocked";

        /// <summary>
        /// Final uniform scale of the zoom: the scale moves from Vector3.one toward one times this
        /// value over zoomDuration.
        /// </summary>
        [Header("Purify Corrupt Movement")]
        [SerializeField] private float zoomAmount;
        [SerializeField] private float zoomDuration;
        [SerializeField] private AnimationCurve zoomCurve;

        /// <summary>
        /// Each play draws the drift distance from this range, and leftRightMovementCurve weights
        /// it per step.
        /// </summary>
        [Header("Left Right Movement")]
        [SerializeField] private RangedFloat leftRightMovementRangedFloat;
        [SerializeField] private AnimationCurve leftRightMovementCurve;

        [Header("Purify Corrupt VFX")]
        [SerializeField] private FloatFloatEvent OnScreenShake;
        [SerializeField] private GameObject purifyVFX;
        [SerializeField] private GameObject corruptVFX;

        /// <summary>
        /// These assets are used only for their BaseBattleActionData, which supplies the icon
        /// sprite and, on purify or corrupt plays, the text color.
        /// </summary>
        [Header("Purify Corrupt Battle Actions")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private CorruptAction corruptAction;

        /// <summary>
        /// FadeSprites fades the block counter text only when blockFeedback is on.
        /// </summary>
        [Header("Block Components")]
        [SerializeField] private bool blockFeedback;
        [SerializeField, ShowIf(nameof(blockFeedback))] private TextMeshProUGUI blockAmountFeedbackText;

        [Header("SFX")]
        [SerializeField] private FMODUnity.EventReference purifyBlockedSFX;
        [SerializeField] private FMODUnity.EventReference corruptionBlockedSFX;

        public void PlayPurifyCorruptFeedback(int amount, bool purify, Vector3 unitPosition, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            SetupPurifyCorruptFeedback(amount, purify);
            SpawnVFX(purify, unitPosition);
            PlayFeedback(unitPosition, feedbackDirectionEnum);
        }

        private void SetupPurifyCorruptFeedback(int amount, bool purify)
        {
            BaseBattleActionData baseBattleActionData = purify ? purifyAction.BaseBattleActionData : corruptAction.BaseBattleActionData;
            iconImage.sprite = baseBattleActionData.ActionSprite;
            shadowImage.sprite = baseBattleActionData.ActionSprite;

            // The INFINITY_PURIFY value is shown as the infinity sign instead of as a number.
            if (amount == EffectsValues.INFINITY_PURIFY)
            {
                valueText.SetText("∞");
            }
            else
            {
                valueText.SetText(amount.ToString());
            }

            // A color reference asset overrides the plain ActionColor when EnableColorReference is
            // set.
            valueText.color = baseBattleActionData.EnableColorReference ? baseBattleActionData.colorReference.Value : baseBattleActionData.ActionColor;
        }

        private void SpawnVFX(bool purify, Vector3 unitPosition)
        {
            GameObject vfx = purify ? purifyVFX : corruptVFX;

            // The VFX spawns at the unit position with z flattened by ZeroZ.
            ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(vfx, unitPosition.ZeroZ(), 2);
            OnScreenShake.Raise(0.13f, 0.2f);
        }

        public void PlayBlockFeedback(bool purifyBlocked, int amountBlocked, Vector3 unitPosition, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            SetupBlockFeedback(purifyBlocked, amountBlocked);
            PlayFeedback(unitPosition, feedbackDirectionEnum);
        }

        private void SetupBlockFeedback(bool purifyBlocked, int amountBlocked)
        {
            // Alpha is reset to 1 because FadeSprites from a previous play may have left this text
            // at 0.
            blockAmountFeedbackText.SetAlpha(1);

            blockAmountFeedbackText.SetText(amountBlocked.ToString());
            valueText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(blockedID));

            BaseBattleActionData baseBattleActionData = purifyBlocked ? purifyAction.BaseBattleActionData : corruptAction.BaseBattleActionData;
            iconImage.sprite = baseBattleActionData.ActionSprite;
            shadowImage.sprite = baseBattleActionData.ActionSprite;

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(purifyBlocked ? purifyBlockedSFX : corruptionBlockedSFX);
        }

        protected override void FadeSprites()
        {
            base.FadeSprites();

            if (blockFeedback)
                StartCoroutine(blockAmountFeedbackText.FadeSprite(0, fadeDuration, fadeCurve));
        }

        /// <summary>
        /// Runs the base feedback first, then starts two coroutines on top of it. Any direction
        /// other than RIGHT or LEFT leaves the offset at zero, so only the zoom applies.
        /// </summary>
        private void PlayFeedback(Vector3 unitPosition, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            PlayFeedback(unitPosition);

            Vector3 leftRightModifier = Vector3.zero;

            if (feedbackDirectionEnum == FeedbackDirectionEnum.RIGHT)
            {
                //go right
                leftRightModifier = Vector3.right * UnityEngine.Random.Range(leftRightMovementRangedFloat.minValue, leftRightMovementRangedFloat.maxValue);
            }
            else if (feedbackDirectionEnum == FeedbackDirectionEnum.LEFT)
            {
                //go left
                leftRightModifier = Vector3.left * UnityEngine.Random.Range(leftRightMovementRangedFloat.minValue, leftRightMovementRangedFloat.maxValue);
            }

            StartCoroutine(CoroutineUtility.CurveRoutine(movementDuration, movementCurve, (t, v) =>
            {
                // The offset is added to the position each step instead of assigned, so the
                // movement accumulates: each step moves by the offset times the curve at t.
                transform.position += leftRightModifier * leftRightMovementCurve.Evaluate(t);
            }));

            Vector3 startScale = Vector3.one;
            Vector3 targetScale = Vector3.one * zoomAmount;

            StartCoroutine(CoroutineUtility.CurveRoutine(zoomDuration, zoomCurve, (t, v) =>
                {
                    // Scale is interpolated with the callback's v. For example, with zoomAmount
                    // 1.5 and v 0.5 the scale is 1.25 on every axis.
                    transform.localScale = Vector3.Lerp(startScale, targetScale, v);
                }));
        }
    }
}
