/*
 * Keeps one preview instance per die tier and shows the instance that matches a die.
 * ShowDicePreview compares the die's tier with each instance's tier in a fixed order, activates
 * and populates the first match, and records it as the current preview. A tier with no match logs
 * a message and falls back to the balance instance. ShowDicePreview never deactivates other
 * instances, so callers that change dice call HideDicePreview first. HideDicePreview stores each
 * instance's receive animation, deactivates all six and clears the current preview.
 */
using Astrea;
using DemiLib;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class MainMenuPreviewCanvas : MonoBehaviour
    {
        [SerializeField]
        private DiceRewardInstance balanceDice;

        [SerializeField]
        private DiceRewardInstance epicDice;

        [SerializeField]
        private DiceRewardInstance riskyDice;

        [SerializeField]
        private DiceRewardInstance safeDice;

        [SerializeField]
        private DiceRewardInstance starterDice;

        [SerializeField]
        private DiceRewardInstance hexDice;

        /// <summary>
        /// The instance chosen by the last ShowDicePreview call. It is null before any show and
        /// after HideDicePreview.
        /// </summary>
        private DicePreview currentPreview;

        /// <summary>
        /// Tiers are checked in the order balance, epic, risky, starter, safe, hex. If two
        /// instances report the same tier, the earlier one always wins.
        /// </summary>
        protected void ShowDicePreview(Dice dice, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (dice.DiceTier == balanceDice.GetDiceTier())
            {
                balanceDice.gameObject.SetActive(true);
                balanceDice.Populate(dice, true, compendiumItemState);
                currentPreview = balanceDice;
            }
            else if (dice.DiceTier == epicDice.GetDiceTier())
            {
                epicDice.gameObject.SetActive(true);
                epicDice.Populate(dice, true, compendiumItemState);
                currentPreview = epicDice;
            }
            else if (dice.DiceTier == riskyDice.GetDiceTier())
            {
                riskyDice.gameObject.SetActive(true);
                riskyDice.Populate(dice, true, compendiumItemState);
                currentPreview = riskyDice;
            }
            else if (dice.DiceTier == starterDice.GetDiceTier())
            {
                starterDice.gameObject.SetActive(true);
                starterDice.Populate(dice, true, compendiumItemState);
                currentPreview = starterDice;
            }
            else if (dice.DiceTier == safeDice.GetDiceTier())
            {
                safeDice.gameObject.SetActive(true);
                safeDice.Populate(dice, true, compendiumItemState);
                currentPreview = safeDice;
            }
            else if (dice.DiceTier == hexDice.GetDiceTier())
            {
                hexDice.gameObject.SetActive(true);
                hexDice.Populate(dice, true, compendiumItemState);
                currentPreview = hexDice;
            }
            else
            {
                // Fallback for an unmatched tier: the die is still shown, using the balance
                // instance.
                Debug.Log("Clearing value.DiceTier:" + dice.DiceTier.name);
                balanceDice.gameObject.SetActive(true);
                balanceDice.Populate(dice, true, compendiumItemState);
                currentPreview = balanceDice;
            }
        }

        public virtual void HideDicePreview()
        {
            // Each instance stores its receive animation before it is deactivated; the same pair
            // of calls runs for all six.
            balanceDice.StoreReceiveDiceAnimation();
            balanceDice.gameObject.SetActive(false);

            epicDice.StoreReceiveDiceAnimation();
            epicDice.gameObject.SetActive(false);

            riskyDice.StoreReceiveDiceAnimation();
            riskyDice.gameObject.SetActive(false);

            safeDice.StoreReceiveDiceAnimation();
            safeDice.gameObject.SetActive(false);

            starterDice.StoreReceiveDiceAnimation();
            starterDice.gameObject.SetActive(false);

            hexDice.StoreReceiveDiceAnimation();
            hexDice.gameObject.SetActive(false);

            currentPreview = null;
        }

        public DicePreview GetDicePreview()
        {
            return currentPreview;
        }
    }
}
