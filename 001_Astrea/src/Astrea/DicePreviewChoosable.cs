/*
 * A dice preview that can be picked once: Populate re-enables its button, and DiceChosen disables
 * it except in debug builds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DicePreviewChoosable : DicePreview
    {
        protected Dice dice;

        public override void Populate(Dice dice, bool diceReward = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            GetComponent<Button>().interactable = true;
            // Only the die is passed on, so base Populate always runs with diceReward false and
            // Discovered, whatever the caller passed.
            base.Populate(dice);
            this.dice = dice;
        }

        public virtual void DiceChosen()
        {
            if (Debug.isDebugBuild)
            {
                return;
            }

            GetComponent<Button>().interactable = false;
        }
    }
}
