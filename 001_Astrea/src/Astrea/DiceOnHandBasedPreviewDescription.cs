/*
 * Gives the preview number for a purify based on dice in hand: the parsed plain amount goes to the
 * action's own purify calculation, so the action must be a DiceOnHandBasedPurifyAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(DiceOnHandBasedPreviewDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Any/" + nameof(DiceOnHandBasedPreviewDescription))]
    public class DiceOnHandBasedPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            var dicePool = battleAction as DiceOnHandBasedPurifyAction;
            return dicePool.GetPurifyAmount(GetAmountWithoutEquation(amountModified));
        }
    }
}
