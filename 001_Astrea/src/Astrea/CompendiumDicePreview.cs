/*
 * Keeps one dice preview showing either the dice under the pointer or the last clicked dice.
 * Hovering redraws the preview without changing the remembered click. Clicking records the dice
 * and its state, and redraws only when a different dice is showing. ShowLastDice brings the
 * clicked dice back after hovering moved the preview elsewhere. currentPreviewDice tracks what is
 * drawn and is cleared by HideDicePreview.
 */
using DG.Tweening;
using Rewired.Utils.Classes.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
	public class CompendiumDicePreview : MainMenuPreviewCanvas
	{
        Dice currentClickedDice;
        CompendiumItemState currentCompendiumStateClickedDice;
		Dice currentPreviewDice;

        public CompendiumItemState CurrentCompendiumStateClickedDice => currentCompendiumStateClickedDice;

        public void ShowLastDice()
		{
			// Unity object truthiness: this is false for a null or destroyed dice, so nothing is
			// restored before the first click.
			if (currentClickedDice
				&& currentClickedDice != currentPreviewDice)
			{
				OnClickToShowDicePreview(currentClickedDice, currentCompendiumStateClickedDice);
			}
		}
		
        public override void HideDicePreview()
        {
			// Cleared before the base hide so that the next click on the same dice counts as
			// different and redraws.
			currentPreviewDice = null;
            base.HideDicePreview();
        }

		public void OnMouseOverToShowDicePreview(Dice value, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
		{
			HideDicePreview();
			ShowDicePreview(value, compendiumItemState);
			currentPreviewDice = value;
		}

        public void OnClickToShowDicePreview(Dice value, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (currentPreviewDice != value)
            {
                HideDicePreview();
                ShowDicePreview(value, compendiumItemState);
				currentPreviewDice = value;
            }

            currentCompendiumStateClickedDice = compendiumItemState;
            currentClickedDice = value;
        }
    }
}
