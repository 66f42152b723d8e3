/*
 * Builds the card text for an AuspiciousChantingAction by joining two lines: the shared chanting
 * text from a linked NonNormalChantingCustomDescription asset, then the description of the
 * action's draw step.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AuspiciousChantingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/AuspiciousChantingCustomDescription", order = 0)]
    public class AuspiciousChantingCustomDescription : CustomBattleActionDescription
    {
        [SerializeField] private NonNormalChantingCustomDescription nonNormalChantingCustomDescription;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Melissae [Chanting] and draw X
            AuspiciousChantingAction auspiciousChantingAction = battleAction as AuspiciousChantingAction;
            // The chanting line receives amountModified as it is, while the draw line receives the
            // integer that GetAmountWithoutEquation derives from it.
            return nonNormalChantingCustomDescription.GetActionDescription(amountModified, battleAction) + "\n" + auspiciousChantingAction.DrawAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
        }
    }
}
