/*
 * A hover-and-click UI entry that shows one sentinel (companion) in a compendium or run-stats
 * list. SetSentinel fills it: it builds a RuntimeCompanion for the chosen level, writes the name
 * according to discovery state, run-stats mode and modded content, and sets the lock icon and
 * tooltip data. The mouse handlers tint the name and raise hover events while the item is
 * unclicked, and only manage the tooltip once it is clicked. OnClick enters the clicked state and
 * raises preview and selection events, and ResetClick or ForceMouseExit return the item to the
 * unclicked path. The clicked flag, together with mouseOver and lockMouseOver from the base class,
 * decides which path each handler takes.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class SentinelItem : MouseOverButtons
    {
        /// <summary>
        /// Length of the name colour tween on hover and exit.
        /// </summary>
        [SerializeField] protected float duration;
        [SerializeField] protected GameObject lockedIcon;
        [SerializeField] protected SentinelItemEvent OnSelectSentinelItem;
        [SerializeField] protected RuntimeCompanionEvent onShowRuntimeCompanionPreview;
        [SerializeField] protected TextMeshProUGUI nameTMP;

        [Header("Tooltip")]
        [SerializeField] protected ButtonDescriptionData lockedButtonDescriptionData;
        [SerializeField] protected ButtonDescriptionData undiscoveredButtonDescriptionData;

        [Header("Events")]
        [SerializeField] protected SentinelItemEvent OnMouseOverSentinelItem;
        [SerializeField] protected VoidEvent OnMouseExitSentinelItem;

        public TextMeshProUGUI NameTMP => nameTMP;
        public CompendiumItemState CompendiumItemState => compendiumItemState;
        public RuntimeCompanion RuntimeCompanionReward => runtimeCompanionReward;
        public int LineIndex => lineIndex;
        public int ElementIndex => elementIndex;

        /// <summary>
        /// companionData, level and runStats are kept so Reload can rebuild the entry with the same
        /// inputs.
        /// </summary>
        protected CompanionData companionData;
        protected int level;
        protected TweenParams tweenParams;
        protected Color normalColor;
        protected CompendiumItemState compendiumItemState;
        protected bool clicked;
        /// <summary>
        /// Set in Start; ResetClick does nothing until then.
        /// </summary>
        protected bool started;
        protected RuntimeCompanion runtimeCompanionReward;
        protected bool runStats;
        protected int lineIndex;
        protected int elementIndex;

        protected override void Awake()
        {
            base.Awake();
            // The ease settings are shared by every colour tween on this item.
            tweenParams = new TweenParams().SetEase(Ease.OutQuad);
        }

        private void Start()
        {
            // Captures the text colour from before any hover so OnMouseExit can tween back to it.
            normalColor = nameTMP.color;
            started = true;
        }

        /// <summary>
        /// Needs a prior SetSentinel, because runtimeCompanionReward is dereferenced. lineIndex,
        /// elementIndex and forceDiscovered are not passed, so they fall back to 0, 0 and false.
        /// </summary>
        public void Reload()
        {
            SetSentinel(companionData, level, runStats, runtimeCompanionReward.StartingEffectsAdded);
        }

        public override void OnMouseOver()
        {
            // The hover event fires only while unclicked and after SetSentinel has created the
            // reward companion.
            if (!clicked && runtimeCompanionReward != null)
            {
                OnMouseOverSentinelItem.Raise(this);
            }

            // Once clicked, hovering only shows the tooltip if no delayed tooltip is pending, and
            // skips the colour tint and base hover handling.
            if (clicked && !DisableButtonDescriptionData)
            {
                if (tooltipDelayCoroutine == null)
                {
                    ShowTooltip();
                }

                return;
            }

            nameTMP.DOColor(Color.white, duration).SetAs(tweenParams);

            base.OnMouseOver();
        }

        /// <summary>
        /// Unclicked: revert the colour, raise the exit event and run base handling. Clicked:
        /// cancel any pending tooltip and hide the current one.
        /// </summary>
        public override void OnMouseExit()
        {
            if (!clicked)
            {
                nameTMP.DOColor(normalColor, duration).SetAs(tweenParams);

                OnMouseExitSentinelItem.Raise();
                base.OnMouseExit();
            }
            else
            {
                StopShowTooltip();
                HideTooltip();
            }
        }

        private void StopShowTooltip()
        {
            if (tooltipDelayCoroutine != null)
            {
                StopCoroutine(tooltipDelayCoroutine);

                tooltipDelayCoroutine = null;
            }
        }

        /// <summary>
        /// Clears clicked and sets mouseOver so that the unclicked branch of OnMouseExit runs.
        /// </summary>
        public void ForceMouseExit()
        {
            clicked = false;
            mouseOver = true;
            this.OnMouseExit();
        }

        /// <summary>
        /// level is used as an index into GetCompanionLevels(), so it must be within that array.
        /// </summary>
        public void SetSentinel(CompanionData value, int level, bool runStats, List<StartingEffect> startingEffectsAdded, int lineIndex = 0, int elementIndex = 0, bool forceDiscovered = false)
        {
            this.lineIndex = lineIndex;
            this.elementIndex = elementIndex;
            companionData = value;
            this.level = level;
            this.runStats = runStats;
            // The reward companion combines the level's own starting effects with the extra
            // effects passed in.
            runtimeCompanionReward = new RuntimeCompanion(companionData, this.level,
                companionData.GetCompanionLevels()[this.level].StartingEffects.ToList(), startingEffectsAdded);
            compendiumItemState = companionData.CompendiumItemState;

            // forceDiscovered only changes how the entry is displayed; the stored state is
            // restored at the end of the method.
            if (forceDiscovered)
            {
                compendiumItemState = CompendiumItemState.Discovered;
            }

            switch (compendiumItemState)
            {
                case CompendiumItemState.Discovered:
                    enableActionDescriptionPanel = false;
                    // A companion whose character asset is named "Any" is labelled with the
                    // neutral owner text; otherwise the character's localized name is used. In
                    // run-stats mode only the companion's name is shown.
                    if (companionData.Character.name == "Any")
                    {
                        if (runStats)
                        {
                            nameTMP.text = GetCompanionName(value) ?? "";
                        }
                        else
                        {
                            nameTMP.text = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(),
                                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral(),
                                GetCompanionName(value));
                        }
                    }
                    else
                    {
                        if (runStats)
                        {
                            nameTMP.text = GetCompanionName(value) ?? "";
                        }
                        else
                        {
                            nameTMP.text = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(),
                                companionData.Character.LocalizedCharacterName,
                                GetCompanionName(value));
                        }
                    }


                    // The entry counts as modded if the companion itself or the die at any of its
                    // levels is modded; a space and the custom label are then appended.
                    bool isModdedSentinel = false;

                    if (value.IsModdedCompanion())
                    {
                        isModdedSentinel = true;
                    }

                    for (int i = 0; i < value.CompanionLevels.Length; i++)
                    {
                        if (value.CompanionLevels[i].CompanionDice.IsModdedDie())
                        {
                            isModdedSentinel = true;
                            break;
                        }
                    }

                    if (isModdedSentinel)
                    {
                        nameTMP.text += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();
                    }

                    if (runStats)
                    {
                        // Shows the level one-based, so level 0 displays as 1.
                        nameTMP.text += " " + string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("LevelGauge"), level + 1);
                    }

                    lockedIcon.SetActive(false);

                    break;
                // Undiscovered and locked entries hide the name behind question marks and switch
                // to their own tooltip data; only the locked state shows the lock icon.
                case CompendiumItemState.Undiscovered:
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
            }

            // Resets the state to the companion's real one, so CompendiumItemState reports
            // Undiscovered even when a forced-discovered entry was drawn.
            compendiumItemState = value.CompendiumItemState;
        }

        private string GetCompanionName(CompanionData value)
        {
            return value.GetLocalizedCompanionName();
        }

        /// <summary>
        /// The first click raises the preview and locks hover; every click, including repeats,
        /// raises the selection event.
        /// </summary>
        public void OnClick()
        {
            mouseOver = false;
            if (!clicked)
            {
                clicked = true;
                onShowRuntimeCompanionPreview.Raise(runtimeCompanionReward);
                lockMouseOver = true;
            }

            OnSelectSentinelItem.Raise(this);
        }

        /// <summary>
        /// Clears lockMouseOver before ForceMouseExit so the exit path runs, then hides the tooltip
        /// one frame later.
        /// </summary>
        public void ResetClick()
        {
            if (!started)
            {
                return;
            }

            clicked = false;
            lockMouseOver = false;
            ForceMouseExit();
            this.InvokeAfterFrame(() => { HideTooltip(); });
        }
    }
}
