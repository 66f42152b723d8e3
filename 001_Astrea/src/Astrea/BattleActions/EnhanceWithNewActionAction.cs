/*
 * Replaces the Purify action on each qualifying face with newBattleAction and sets its value to
 * newActionValue. It leaves the base class's die selection and flow unchanged.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EnhanceWithNewActionAction", menuName = "Data/Battle/Battle Actions/Moonie/EnhanceWithNewAction Action")]
    public class EnhanceWithNewActionAction : EnhanceAction
    {
        [SerializeField] private BattleAction newBattleAction;
        [SerializeField] private bool addJapaneseVisualBugFix;
        [SerializeField] private bool anyDice = false;

        public BattleAction NewBattleAction { get { return newBattleAction; } }
        public bool AddJapaneseVisualBugFix { get { return addJapaneseVisualBugFix; } }
        public bool AnyDice { get { return anyDice; } }

        /// <summary>
        /// Writes the raw newActionValue, with no research bonus or Lunar multiplier, unlike the
        /// base class's FinalValue. The modifier is then recomputed for the new action.
        /// </summary>
        protected override void EnhanceFirstAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.BattleAction = newBattleAction;
            diceInstance.ActionFace.ActionValue = newActionValue;
            diceInstance.ActionFace.UpdateActionValueModifier();
        }

        protected override void EnhanceSecondAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.SecondBattleAction = newBattleAction;
            diceInstance.ActionFace.SecondActionValue = newActionValue;
            diceInstance.ActionFace.UpdateActionValueModifier();
        }

        /// <summary>
        /// Both actions get the same new action and value, and one modifier update covers both.
        /// </summary>
        protected override void EnhanceBothActions(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.BattleAction = newBattleAction;
            diceInstance.ActionFace.ActionValue = newActionValue;
            diceInstance.ActionFace.SecondBattleAction = newBattleAction;
            diceInstance.ActionFace.SecondActionValue = newActionValue;
            diceInstance.ActionFace.UpdateActionValueModifier();
        }
    }
}
