/*
 * Describes an action that draws and then gains hex. The draw action's text uses the parsed card
 * amount, and on a new line the hex action's text uses the action's fixed hex amount; requires a
 * DrawGainHexDieAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(PenumbraGlareCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/" + nameof(PenumbraGlareCustomDescription))]
    public class PenumbraGlareCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var drawGainHexDieAction = battleAction as DrawGainHexDieAction;
            string drawAction = drawGainHexDieAction.DrawAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
            string gainHexAmountDescription = drawGainHexDieAction.HexAction.GetActionDescription(drawGainHexDieAction.HexAmount);
            return drawAction + "\n" + gainHexAmountDescription;
        }
    }
}
