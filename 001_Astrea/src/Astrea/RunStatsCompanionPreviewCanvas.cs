/*
 * Shows the companion preview for a grid of sentinel items and steps through the grid with
 * previous and next controls. OnSelectSentinelItem records the current item and enables or fades
 * each arrow depending on whether the item sits at a grid edge. OnPreviousButton and OnNextButton
 * move one element and wrap to the end or start of the neighbouring line. isOnSentinelPreview
 * becomes true one frame after a companion is shown and gates hiding, switching and stepping.
 * SetListSentinelItems must supply the grid before any selection, because the edge checks index
 * into it.
 */
using System.Collections.Generic;
using Astrea;
using DemiLib;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class RunStatsCompanionPreviewCanvas : MonoBehaviour
    {
        [SerializeField]
        protected SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;

        [SerializeField]
        protected FadeCanvasGroup fadeCanvasGroup;

        [SerializeField]
        protected CompanionRewardInstance companionReward;

        [SerializeField]
        protected FadeCanvasGroup previousButton;

        [SerializeField]
        protected FadeCanvasGroup nextButton;

        [SerializeField]
        protected FadeCanvasGroup previousButtonGlyphs;

        [SerializeField]
        protected FadeCanvasGroup nextButtonGlyphs;

        /// <summary>
        /// The outer list holds lines and each inner list holds elements. Every entry must carry a
        /// SentinelItem whose LineIndex and ElementIndex match its position.
        /// </summary>
        protected List<List<ZoomableInstance>> listSentinelItems;

        protected SentinelItem currentSentinelItem;

        protected bool isEnabledPreviousButton;

        protected bool isEnabledNextButton;

        /// <summary>
        /// Set one frame after OnShowCompanionPreview and cleared by OnHideCompanionPreview. Hide,
        /// switch and stepping calls return early while it is false.
        /// </summary>
        protected bool isOnSentinelPreview;

        public SwitchBetweenDiceCompanionButton SwitchBetweenDiceCompanionButton => switchBetweenDiceCompanionButton;
        public CompanionRewardInstance CompanionReward => companionReward;
        public SentinelItem CurrentSentinelItem => currentSentinelItem;

        public void SetListSentinelItems(List<List<ZoomableInstance>> listSentinelItems)
        {
            this.listSentinelItems = listSentinelItems;
        }

        /// <summary>
        /// Does nothing when the previous arrow is disabled. Before the button's listeners run, the
        /// reward is put in its false toggle state. Afterwards the true state is set again only if
        /// the companion was not showing, so the view the player had survives the step.
        /// </summary>
        public void OnPreviousButtonFakeClick()
        {
            if (isEnabledPreviousButton)
            {
                var wasShowingCompanion = companionReward.ShowingCompanion;
                companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);

                // Invoking the button's onClick runs the listeners wired to it, exactly as a real
                // click would.
                previousButton.GetComponent<Button>().onClick.Invoke();

                if (!wasShowingCompanion)
                    companionReward.ToggleDiceAndCompanion(true, CompendiumItemState.Discovered);
            }
        }

        public void OnNextButtonFakeClick()
        {
            if (isEnabledNextButton)
            {
                var wasShowingCompanion = companionReward.ShowingCompanion;
                companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);

                nextButton.GetComponent<Button>().onClick.Invoke();

                if (!wasShowingCompanion)
                    companionReward.ToggleDiceAndCompanion(true, CompendiumItemState.Discovered);
            }
        }

        /// <summary>
        /// Hides the objects of whichever view is not showing. When the companion is showing, the
        /// spawned 3D dice are stored before the dice objects are hidden.
        /// </summary>
        private void ForceShowCorrectlyDiceAndCompanion()
        {
            if (companionReward.ShowingCompanion)
            {
                companionReward.StoreDice3DSpawned();
                companionReward.ToggleDiceGameObjects(false);
            }
            else
            {
                companionReward.ToggleCompanionGameObjects(false);
            }
        }

        public virtual void OnShowCompanionPreview(RuntimeCompanion value)
        {
            fadeCanvasGroup.Fade(true);

            companionReward.gameObject.SetActive(true);
            companionReward.InitializeCompanionReward
                (
                    value,
                    false,
                    false,
                    CompendiumItemState.Discovered,
                    CompanionPreviewType.PREVIEW);

            ForceShowCorrectlyDiceAndCompanion();

            // The flag is set a frame later, so hide, switch or step calls made in the same frame
            // still see false and return.
            InvokeAlternatives.InvokeAfterFrame(this, () => isOnSentinelPreview = true);

            //Joystick
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // The switch button is hidden while a joystick is in use and shown otherwise.
                switchBetweenDiceCompanionButton.gameObject.SetActive(false);
            }
            else
            {
                switchBetweenDiceCompanionButton.gameObject.SetActive(true);
            }
        }

        public void OnHideCompanionPreview()
        {
            if (!isOnSentinelPreview)
                return;

            // On hide, the reward goes back to its false toggle state and the switch button is set
            // to its dice side before the flag is cleared.
            fadeCanvasGroup.Fade(false);

            companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            switchBetweenDiceCompanionButton.SetToShowDice();
            isOnSentinelPreview = false;
        }

        public void SwitchBetweenDiceAndCompanion()
        {
            if (!isOnSentinelPreview)
                return;

            // Passes the opposite value depending on which view is showing, so each call flips the
            // view.
            if (companionReward.ShowingCompanion)
            {
                companionReward.ToggleDiceAndCompanion(true, CompendiumItemState.Discovered);
            }
            else
            {
                companionReward.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            }
        }


        ///Joystick

        public virtual void OnPreviousButton()
        {
            if (!isOnSentinelPreview)
                return;

            var elementIndex = currentSentinelItem.ElementIndex;
            var lineIndex = currentSentinelItem.LineIndex;
            currentSentinelItem.ResetClick();
            elementIndex--;
            if (elementIndex < 0)
            {
                lineIndex--;
                if (lineIndex >= 0)
                {
                    // Wrapping backwards lands on the last element of the previous line; lines of
                    // different lengths are supported.
                    elementIndex = listSentinelItems[lineIndex].Count - 1;
                    OnSelectSentinelItem(listSentinelItems[lineIndex][elementIndex].GetComponent<SentinelItem>());
                    currentSentinelItem.OnMouseOver();
                    // The show is called directly while the flag is already true, and the flag is
                    // set true again one frame later.
                    OnShowCompanionPreview(currentSentinelItem.RuntimeCompanionReward);
                }
            }
            else
            {
                OnSelectSentinelItem(listSentinelItems[lineIndex][elementIndex].GetComponent<SentinelItem>());
                currentSentinelItem.OnMouseOver();
                OnShowCompanionPreview(currentSentinelItem.RuntimeCompanionReward);
            }
            // Runs on every call that gets past the flag check, including when no move happened.
            ReferenceSingleton<InputManager>.Instance.FadeHighlight();
        }

        public virtual void OnNextButton()
        {
            if (!isOnSentinelPreview)
                return;

            var elementIndex = currentSentinelItem.ElementIndex;
            var lineIndex = currentSentinelItem.LineIndex;
            currentSentinelItem.ResetClick();
            elementIndex++;
            // For example, on a line of 4 at element 3 the index becomes 4, which is not less than
            // 4, so the move goes to element 0 of the next line. On the last line nothing is
            // selected.
            if (elementIndex >= listSentinelItems[lineIndex].Count)
            {
                lineIndex++;
                if (lineIndex < listSentinelItems.Count)
                {
                    elementIndex = 0;
                    OnSelectSentinelItem(listSentinelItems[lineIndex][elementIndex].GetComponent<SentinelItem>());
                    currentSentinelItem.OnMouseOver();
                    OnShowCompanionPreview(currentSentinelItem.RuntimeCompanionReward);
                }
            }
            else
            {
                OnSelectSentinelItem(listSentinelItems[lineIndex][elementIndex].GetComponent<SentinelItem>());
                currentSentinelItem.OnMouseOver();
                OnShowCompanionPreview(currentSentinelItem.RuntimeCompanionReward);
            }
            ReferenceSingleton<InputManager>.Instance.FadeHighlight();
        }

        public virtual void OnSelectSentinelItem(SentinelItem sentinelItem)
        {
            currentSentinelItem = sentinelItem;

            // Next is disabled only on the last element of the last line. With lines of 3 and 2,
            // the item at (0,2) keeps next enabled and the item at (1,1) disables it.
            if (currentSentinelItem.ElementIndex == listSentinelItems[currentSentinelItem.LineIndex].Count - 1)
            {
                if (currentSentinelItem.LineIndex == listSentinelItems.Count - 1)
                {
                    nextButton.Fade(false);
                    isEnabledNextButton = false;
                }
                else
                {
                    nextButton.Fade(true);
                    isEnabledNextButton = true;
                }
            }
            else
            {
                nextButton.Fade(true);
                isEnabledNextButton = true;
            }

            if (currentSentinelItem.ElementIndex == 0)
            {
                if (currentSentinelItem.LineIndex == 0)
                {
                    previousButton.Fade(false);
                    isEnabledPreviousButton = false;
                }
                else
                {
                    previousButton.Fade(true);
                    isEnabledPreviousButton = true;
                }
            }
            else
            {
                previousButton.Fade(true);
                isEnabledPreviousButton = true;
            }
        }

        public virtual void OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs(bool value)
        {
            // Both joystick glyphs always fade together with the same value.
            previousButtonGlyphs.Fade(value);
            nextButtonGlyphs.Fade(value);
        }
    }
}
