/*
 * Pairs an amount with an interaction kind; ActionFace keeps at most one per kind in each list and
 * adds the amount only when its action has that interaction.
 */
using NaughtyAttributes;

namespace Astrea
{
    [System.Serializable]
    public class ActionValueModifier
    {
        public int ActionValueModifierAmount;
        public BattleActionInteractionEnum BattleActionInteractionEnum;

        public ActionValueModifier(int ActionValueModifierAmount, BattleActionInteractionEnum BattleActionInteractionEnum)
        {
            this.ActionValueModifierAmount = ActionValueModifierAmount;
            this.BattleActionInteractionEnum = BattleActionInteractionEnum;
        }
    }
} 
