/*
 * Returns the preview count straight from the draw action's effect-based draw calculation and
 * ignores the amount string; the action passed in must be a DrawAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(AlchemicalRevelationPreviewDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Orion/" + nameof(AlchemicalRevelationPreviewDescription))]
    public class AlchemicalRevelationPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            var drawAction = battleAction as DrawAction;
            return drawAction.GetDrawAmountBasedOnEffect();
        }
    }
}
