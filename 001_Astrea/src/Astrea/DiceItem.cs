/*
 * Shows one die as a clickable list entry and switches its hover behaviour once it has been
 * clicked. SetDice stores the grid position, forged and compendium flags, then fills the label,
 * tier icon, lock icon and tooltip data from the die's discovery state. Before a click, hovering
 * tints the name white and raises the hover and exit events. After OnClick sets clicked, hovering
 * only shows the tooltip and leaving only hides it. ResetClick and ForceMouseExit undo the click,
 * but ResetClick does nothing until Start has recorded the label's normal colour.
 */
using Astrea;
using DemiLib;
using DG.Tweening;
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class DiceItem : MouseOverButtons
    {
        /// <summary>
        /// Length of both name colour tweens, shared by the hover-enter and hover-exit paths.
        /// </summary>
        [SerializeField]
        protected float duration;

        [SerializeField]
        protected DiceEvent onShowDicePreview;

        [SerializeField]
        protected Image tierIcon;

        [SerializeField]
        protected GameObject lockedIcon;

        [SerializeField]
        protected TextMeshProUGUI nameTMP;

        [Header("Tooltip")]
        [SerializeField]
        protected ButtonDescriptionData lockedButtonDescriptionData;

        [SerializeField]
        protected ButtonDescriptionData undiscoveredButtonDescriptionData;

        [Header("Events")]
        [SerializeField]
        protected DiceItemEvent OnMouseOverDiceItem;

        [SerializeField]
        protected VoidEvent OnMouseExitDiceItem;

        [SerializeField]
        protected DiceItemEvent OnSelectDiceItem;

        [Header("Forged")]
        [SerializeField]
        protected Material normalMaterialPresset;

        [SerializeField]
        protected Material forgedMaterialPresset;

        /// <summary>
        /// Filled by SetDice through an `as PlayerDice` cast, so SetDice needs a PlayerDice: any
        /// other Dice yields null here before the tier is read.
        /// </summary>
        protected PlayerDice dice;

        protected TweenParams tweenParams;

        protected CompendiumItemState compendiumItemState;

        /// <summary>
        /// Kept so Reload can rebuild the label; a value above 1 adds a "count x " prefix to the
        /// discovered name.
        /// </summary>
        protected int count;

        /// <summary>
        /// Set by a click. While it is true, hovering shows the tooltip instead of tinting and
        /// raising events, and leaving hides the tooltip instead of restoring the colour.
        /// </summary>
        protected bool clicked = false;

        /// <summary>
        /// Recorded in Start and restored by the unclicked exit tween.
        /// </summary>
        protected Color normalColor;

        /// <summary>
        /// Guards ResetClick so it cannot run before Start has captured normalColor.
        /// </summary>
        protected bool started;

        protected bool isForged;

        /// <summary>
        /// Row and column of this item in the preview canvases' grid. Joystick stepping reads them
        /// to find its neighbours.
        /// </summary>
        protected int lineIndex;

        protected int elementIndex;

        /// <summary>
        /// Only affects the label: the muted suffix is added only when this is true.
        /// </summary>
        protected bool compendium;

        public PlayerDice Dice => dice;
        public CompendiumItemState CompendiumItemState => compendiumItemState;
        public int LineIndex => lineIndex;
        public int ElementIndex => elementIndex;

        protected override void Awake()
        {
            base.Awake();

            // One ease setting reused by every name colour tween on this item.
            tweenParams = new TweenParams().SetEase(Ease.OutQuad);
        }

        private void Start()
        {
            normalColor = nameTMP.color;
            started = true;
        }

        private void StopShowTooltip()
        {
            if (tooltipDelayCoroutine != null)
                StopCoroutine(tooltipDelayCoroutine);
        }

        public override void OnMouseOver()
        {
            if (!clicked)
                OnMouseOverDiceItem.Raise(this);

            // A clicked item shows the tooltip only when description data is enabled and no delay
            // coroutine exists. A clicked item with descriptions disabled falls through to the
            // white tint and base hover handling.
            if (clicked && !DisableButtonDescriptionData)
            {
                if (tooltipDelayCoroutine == null)
                    ShowTooltip();
            }
            else
            {
                nameTMP.DOColor(Color.white, duration).SetAs(tweenParams);
                base.OnMouseOver();
            }
        }

        public override void OnMouseExit()
        {
            // The colour reset and the exit event happen only for an unclicked item.
            if (!clicked)
            {
                nameTMP.DOColor(normalColor, duration).SetAs(tweenParams);
                OnMouseExitDiceItem.Raise();
                base.OnMouseExit();
            }
            else
            {
                // Cancels a pending tooltip delay, then hides the tooltip one frame later instead
                // of at once.
                StopShowTooltip();
                InvokeAlternatives.InvokeAfterFrame(this, () => HideTooltip());
            }
        }

        public void ForceMouseExit()
        {
            // Clears clicked first so the OnMouseExit below takes its unclicked branch, which
            // restores the colour and raises the exit event.
            clicked = false;
            mouseOver = true;
            OnMouseExit();
        }

        public void SetDice(Dice value, int count, bool compendium, bool isForged = false, int lineIndex = 0, int elementIndex = 0, bool forceDiscovered = false)
        {
            // Every argument except forceDiscovered is stored, so Reload can replay this call.
            this.lineIndex = lineIndex;
            this.elementIndex = elementIndex;
            this.isForged = isForged;
            this.compendium = compendium;

            dice = value as PlayerDice;
            tierIcon.sprite = dice.DiceTier.TierIcon;


            compendiumItemState = dice.CompendiumItemState;

            // The override applies to this item only and is not stored. A later Reload shows the
            // die's own state again.
            if (forceDiscovered)
                compendiumItemState = CompendiumItemState.Discovered;

            switch (compendiumItemState)
            {
                case CompendiumItemState.Discovered:
                    // The discovered label is built in stages: the modded or localized name (empty
                    // when the lookup gives null), then stars from the tier, then the count
                    // prefix, then the custom and muted suffixes. With count 3, for example, the
                    // prefix ends up outside the starred name: "3 x " + starred name.
                    enableActionDescriptionPanel = false;
                    if (dice.Mod)
                        nameTMP.text = dice.GetModdedName();
                    else
                        nameTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dice.GetNameID()) ?? "";
                    if (this.isForged)
                        nameTMP.fontSharedMaterial = forgedMaterialPresset;
                    else
                        nameTMP.fontSharedMaterial = normalMaterialPresset;

                    nameTMP.text = dice.DiceTier.GetDiceNameWithStars(nameTMP.text);

                    if (count > 1)
                        nameTMP.text = count + " x " + nameTMP.text;

                    lockedIcon.SetActive(false);
                    if (dice.IsModdedDie())
                        nameTMP.text += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();

                    if (dice.MuteForMod && compendium)
                        nameTMP.text += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedMuted();
                    break;

                case CompendiumItemState.Undiscovered:
                    // Undiscovered and Locked both show the same placeholder name and set their
                    // own tooltip data. Only Locked shows the lock icon.
                    enableActionDescriptionPanel = true;
                    nameTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                    lockedIcon.SetActive(false);

                    SetButtonDescriptionData(undiscoveredButtonDescriptionData);
                    break;

                case CompendiumItemState.Locked:
                    enableActionDescriptionPanel = true;
                    nameTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                    lockedIcon.SetActive(true);

                    SetButtonDescriptionData(lockedButtonDescriptionData);
                    break;

                // Any other state leaves the label and icons as they were.
                default:
                    break;
            }

            this.count = count;
        }

        /// <summary>
        /// The stored compendium flag, isForged and the line and element indexes are passed again;
        /// forceDiscovered falls back to its default.
        /// </summary>
        public void Reload()
        {
            SetDice(dice, count, compendium, isForged, lineIndex, elementIndex);
        }

        public void OnClick()
        {
            // Only the first click raises the preview event and locks mouse-over. Every click
            // raises the selection event, so clicking again reselects the item without asking for
            // a new preview.
            mouseOver = false;

            if (!clicked)
            {
                clicked = true;
                onShowDicePreview.Raise(dice);
                lockMouseOver = true;
            }

            OnSelectDiceItem.Raise(this);
        }

        public void FakeClicked()
        {
            // Marks the item as clicked without raising any event or locking mouse-over.
            clicked = true;
        }

        public void ResetClick()
        {
            if (!started)
                return;

            clicked = false;
            lockMouseOver = false;
            ForceMouseExit();
        }
    }
}
