/*
 * Shows one speech box that types its text through a text animator and scales in and out along
 * animation curves. PopulateDialogueBox tints and lays out the text, the show methods zoom the box
 * in, and PopulateShowDialogueBoxThenHide also schedules a timed hide that can return the object
 * to the pool. hideCoroutine and zoomCoroutine each hold at most one running timer or animation,
 * and starting a new one stops the old. invertedDialogueBox mirrors the box on x, and the text is
 * mirrored as well so it still reads the right way.
 */
using Astrea;
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DialogueBox : MonoBehaviour
    {
        [Header("Zoom Animation")]
        [SerializeField] private float zoomInDuration;
        [SerializeField] private AnimationCurve zoomInCurve;
        [SerializeField] private float zoomOutDuration;
        [SerializeField] private AnimationCurve zoomOutCurve;

        [SerializeField] private bool enableZoomMultiplier;
        /// <summary>
        /// Full size is 1 unless enableZoomMultiplier is set, in which case it is zoomMultiplier.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableZoomMultiplier))] private float zoomMultiplier;

        [Header("Show then Hide")]
        [SerializeField] private float timeToHideDialogueBox;

        [Header("Typewriting")]
        [SerializeField] private bool enableSkipTypewriting;
        [SerializeField, ShowIf(nameof(enableSkipTypewriting))] private Febucci.UI.TextAnimatorPlayer textAnimatorPlayer;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI dialogueText;
        [SerializeField] private TintWordHandler tintWordHandler;

        private Coroutine hideCoroutine;
        private Coroutine zoomCoroutine;

        /// <summary>
        /// Cleared each time text is populated and set again by OnTextShowed; callers read it
        /// through TextShowed.
        /// </summary>
        private bool textShowed;
        public bool invertedDialogueBox;

        private DG.Tweening.TweenParams tweenParams;

        public float TimeToHideDialogueBox => timeToHideDialogueBox;
        public TextMeshProUGUI DialogueText => dialogueText;
        public bool TextShowed => textShowed;

        private void Start()
        {
            tweenParams = new DG.Tweening.TweenParams()
            .SetEase(Ease.OutQuart);
        }

        /// <summary>
        /// Warning boxes type at 0.015 s per character with no extra pauses; normal boxes use 0.03
        /// s, with 0.6 s and 0.2 s for the long and middle waits.
        /// </summary>
        public void Initialize(bool invertedDialogueBox, bool warningDialogueBox)
        {
            this.invertedDialogueBox = invertedDialogueBox;
            textAnimatorPlayer.waitForNewLines = !warningDialogueBox;
            textAnimatorPlayer.waitForLastCharacter = !warningDialogueBox;
            textAnimatorPlayer.waitForNormalChars = warningDialogueBox ? 0.015f : 0.03f;
            textAnimatorPlayer.waitLong = warningDialogueBox ? 0.015f : 0.6f;
            textAnimatorPlayer.waitMiddle = warningDialogueBox ? 0.015f : 0.2f;
        }

        /// <summary>
        /// Example: an override of 0 uses timeToHideDialogueBox, while 2.5 hides after 2.5 s. A
        /// pending hide is cancelled first, so only the latest call sets the timer.
        /// </summary>
        public void PopulateShowDialogueBoxThenHide(string dialogueString, bool storeObject, float overrideTimeToHideDialogueBox)
        {
            PopulateDialogueBoxAndToggleIt(dialogueString);

            if (hideCoroutine is not null)
            {
                StopCoroutine(hideCoroutine);
            }

            hideCoroutine = InvokeAlternatives.Invoke(this, overrideTimeToHideDialogueBox > 0 ? overrideTimeToHideDialogueBox : timeToHideDialogueBox, () =>
            {
                HideDialogueBox(storeObject);
                hideCoroutine = null;
            });
        }

        /// <summary>
        /// Cancels any pending timed hide, so the box stays until it is hidden explicitly.
        /// </summary>
        public void PopulateShowDialogueBox(string dialogueString)
        {
            if (hideCoroutine is not null)
            {
                StopCoroutine(hideCoroutine);
                hideCoroutine = null;
            }

            PopulateDialogueBoxAndToggleIt(dialogueString);
        }

        private void PopulateDialogueBoxAndToggleIt(string dialogueString)
        {
            PopulateDialogueBox(dialogueString);
            ToggleDialogueBox(true, null);
        }

        public void PopulateDialogueBox(string dialogueString)
        {
            textShowed = false;

            // The text's x scale matches the box's sign, so under a mirrored box (-1 × -1) the
            // text still reads forward.
            dialogueText.transform.localScale = new Vector3(invertedDialogueBox ? -1 : 1, 1f, 1f);

            dialogueText.SetText(tintWordHandler.GetTintedDescriptionPurifyCorrupt(dialogueString), true);

            // Forces a layout rebuild so the text rect is resized to the new content in the same
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(dialogueText.rectTransform);
        }

        /// <summary>
        /// With storeObject true, the box goes back to the pool only after the zoom-out finishes.
        /// </summary>
        public void HideDialogueBox(bool storeObject)
        {
            System.Action endAction = null;

            if (storeObject)
            {
                endAction = () =>
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                };
            }

            ToggleDialogueBox(false, endAction);
        }

        public void HideDialogueBox(System.Action endAction)
        {
            ToggleDialogueBox(false, endAction);
        }

        private void ToggleDialogueBox(bool enable, System.Action endAction)
        {
            if (zoomCoroutine is not null)
            {
                // A stopped zoom never runs its endAction, so a pending return to the pool is
                // dropped if a new show interrupts the hide.
                StopCoroutine(zoomCoroutine);
            }

            // Example: inverted with a multiplier of 1.2, showing scales from zero to (-1.2, 1.2,
            // 1.2) and hiding runs the reverse.
            Vector3 startingZoom = enable ? Vector3.zero : new Vector3(invertedDialogueBox ? -1 : 1, 1f, 1f) * (enableZoomMultiplier ? zoomMultiplier : 1);
            Vector3 targetZoom = enable ? new Vector3(invertedDialogueBox ? -1 : 1, 1f, 1f) * (enableZoomMultiplier ? zoomMultiplier : 1) : Vector3.zero;
            AnimationCurve animationCurve = enable ? zoomInCurve : zoomOutCurve;
            float duration = enable ? zoomInDuration : zoomOutDuration;

            zoomCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(duration, animationCurve,
                (t, v) =>
                {
                    // LerpUnclamped lets curve values above 1 or below 0 overshoot the target
                    // scale.
                    transform.localScale = Vector3.LerpUnclamped(startingZoom, targetZoom, v);
                },
                () =>
                {
                    endAction?.Invoke();
                    zoomCoroutine = null;
                }, false));
        }

        public void SkipTypewritting()
        {
            if (enableSkipTypewriting)
            {
                textAnimatorPlayer.SkipTypewriter();
            }
        }

        public void OnTextShowed()
        {
            textShowed = true;
        }

        public void OnStartEnemyTurn()
        {
            transform.DOLocalMoveX(transform.localPosition.x - 42.1f, 1f).SetAs(tweenParams);
        }

        /// <summary>
        /// Acts only on boxes with a pending timed hide, which are hidden and pooled; boxes shown
        /// without a timer stay visible.
        /// </summary>
        public void OnHideAllDialogueBoxes()
        {
            if (hideCoroutine is not null)
            {
                StopCoroutine(hideCoroutine);
                hideCoroutine = null;
                HideDialogueBox(true);
            }
        }
    }
}
