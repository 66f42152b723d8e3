/*
 * Preview that always populates as a discovered, non-reward die, whatever arguments are passed,
 * and keeps the populated die in its own field.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;
using GalreNia.Events;
using GalreNia.Variables;
using FMODUnity;

namespace Astrea
{
    public class DicePreviewConfirmDice : DicePreview
    {
        private Dice dice;

        public override void Populate(Dice dice, bool diceReward = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered) {
            base.Populate(dice, false, CompendiumItemState.Discovered);
            this.dice = dice;
        }
    }
}
