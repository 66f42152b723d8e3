/*
 * A serializable pair of a BattleAction and an amount, with a helper that turns an effect value
 * into display text.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [System.Serializable]
    public class OverCorruptionAction
    {
        [SerializeField] private BattleAction battleAction;
        public BattleAction BattleAction => battleAction;
        [SerializeField] private int actionAmount;
        public int ActionAmount => actionAmount;

        public OverCorruptionAction(BattleAction battleAction, int actionAmount)
        {
            // A null argument leaves the field at its default value instead of assigning it.
            if (battleAction != null)
            {
                this.battleAction = battleAction;
            }
            this.actionAmount = actionAmount;
        }
        
        public string ValueText(int value)
        {
            string text;
            // The NO_VALUE marker becomes a single space rather than a number. Any other value
            // goes through ToString, so 3 becomes "3".
            if (value == EffectsValues.NO_VALUE)
            {
                text = " ";
            }
            else
            {
                text = value.ToString();
            }

            return text;
        }
    }
}
