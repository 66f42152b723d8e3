/*
 * Turns a card's modified-amount string into a preview number: it strips the string to its plain
 * amount and asks the conjure action how many activations that amount gives.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(ActivateStarBasedOnEffectPreviewDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Orion/" + nameof(ActivateStarBasedOnEffectPreviewDescription))]
    public class ActivateStarBasedOnEffectPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            var activateAction = battleAction as ConjureAction;
            return activateAction.GetActivateAmount(GetAmountWithoutEquation(amountModified));
        }
    }
}
