/*
 * Extends the tier-based dice preview for a run-stats grid of dice items: it fades the canvas in
 * and out and steps through the grid with previous and next controls. OnSelectDiceItem records the
 * current item and enables or fades each arrow by its position at the grid edges. OnPreviousButton
 * and OnNextButton move one element, wrapping across lines, and hide every preview before showing
 * the new die so only one tier instance stays active. No flag gates the stepping methods, so they
 * need a current item from OnSelectDiceItem and a grid from SetListDiceItems.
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
    public class RunStatsDicePreviewCanvas : MainMenuPreviewCanvas
    {
        [SerializeField]
        protected FadeCanvasGroup fadeCanvasGroup;

        [SerializeField]
        protected FadeCanvasGroup previousButton;

        [SerializeField]
        protected FadeCanvasGroup nextButton;

        [SerializeField]
        protected FadeCanvasGroup previousButtonGlyphs;

        [SerializeField]
        protected FadeCanvasGroup nextButtonGlyphs;

        /// <summary>
        /// Lines of elements; every entry must carry a DiceItem whose LineIndex and ElementIndex
        /// match its position.
        /// </summary>
        protected List<List<ZoomableInstance>> listDiceItems;

        protected DiceItem currentDiceItem;

        protected bool isEnabledPreviousButton;

        protected bool isEnabledNextButton;

        public DiceItem CurrentDiceItem => currentDiceItem;

        public void SetListDiceItems(List<List<ZoomableInstance>> listDiceItems)
        {
            this.listDiceItems = listDiceItems;
        }

        /// <summary>
        /// Fake clicks only invoke the arrow's onClick when OnSelectDiceItem has left that arrow
        /// enabled.
        /// </summary>
        public void OnPreviousButtonFakeClick()
        {
            if (isEnabledPreviousButton)
            {
                previousButton.GetComponent<Button>().onClick.Invoke();
            }
        }

        public void OnNextButtonFakeClick()
        {
            if (isEnabledNextButton)
            {
                nextButton.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>
        /// Fades the canvas along with showing or hiding the inherited tier instances.
        /// </summary>
        public virtual void OnShowDicePreview(Dice dice)
        {
            fadeCanvasGroup.Fade(true);
            ShowDicePreview(dice);
        }

        public virtual void OnHideDicePreview()
        {
            fadeCanvasGroup.Fade(false);
            HideDicePreview();
        }

        //Joystick
        public virtual void OnPreviousButton()
        {
            // Resets the current item's click before moving. At the very first element, lineIndex
            // becomes -1 and nothing changes apart from that reset.
            var elementIndex = currentDiceItem.ElementIndex;
            var lineIndex = currentDiceItem.LineIndex;
            currentDiceItem.ResetClick();
            elementIndex--;
            if (elementIndex < 0)
            {
                lineIndex--;
                if (lineIndex >= 0)
                {
                    elementIndex = listDiceItems[lineIndex].Count - 1;
                    OnSelectDiceItem(listDiceItems[lineIndex][elementIndex].GetComponent<DiceItem>());
                    currentDiceItem.OnMouseOver();
                    // Hides every instance first, because ShowDicePreview activates the matching
                    // one without deactivating the one already showing.
                    HideDicePreview();
                    ShowDicePreview(currentDiceItem.Dice);
                }
            }
            else
            {
                OnSelectDiceItem(listDiceItems[lineIndex][elementIndex].GetComponent<DiceItem>());
                currentDiceItem.OnMouseOver();
                HideDicePreview();
                ShowDicePreview(currentDiceItem.Dice);
            }
        }

        public virtual void OnNextButton()
        {
            var elementIndex = currentDiceItem.ElementIndex;
            var lineIndex = currentDiceItem.LineIndex;
            currentDiceItem.ResetClick();
            elementIndex++;
            // On a line of 4, moving from element 3 goes to element 0 of the next line. On the
            // last line the call only resets the current item.
            if (elementIndex >= listDiceItems[lineIndex].Count)
            {
                lineIndex++;
                if (lineIndex < listDiceItems.Count)
                {
                    elementIndex = 0;
                    OnSelectDiceItem(listDiceItems[lineIndex][elementIndex].GetComponent<DiceItem>());
                    currentDiceItem.OnMouseOver();
                    HideDicePreview();
                    ShowDicePreview(currentDiceItem.Dice);
                }
            }
            else
            {
                OnSelectDiceItem(listDiceItems[lineIndex][elementIndex].GetComponent<DiceItem>());
                currentDiceItem.OnMouseOver();
                HideDicePreview();
                ShowDicePreview(currentDiceItem.Dice);
            }
        }

        public virtual void OnSelectDiceItem(DiceItem diceItem)
        {
            currentDiceItem = diceItem;

            if (currentDiceItem.ElementIndex == listDiceItems[currentDiceItem.LineIndex].Count - 1)
            {
                if (currentDiceItem.LineIndex == listDiceItems.Count - 1)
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

            if (currentDiceItem.ElementIndex == 0)
            {
                if (currentDiceItem.LineIndex == 0)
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

        public virtual void OnToggleRunStatsDicePreviewInstanceJoystickGlyphs(bool value)
        {
            // Both joystick glyphs always fade together with the same value.
            previousButtonGlyphs.Fade(value);
            nextButtonGlyphs.Fade(value);
        }
    }
}
