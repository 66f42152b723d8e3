/*
 * Gives the preview number for a lunar alignment action. It passes the base amount, parsed out of
 * amountModified, to the action's GetPurifyAmount and returns that result. battleAction must be a
 * LunarAlignmentAction.
 */
using Astrea.BattleActions;

namespace Astrea
{
    [UnityEngine.CreateAssetMenu(fileName = "LunarAlignmentPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Moonie/LunarAlignmentPreviewDescription")]
    public class LunarAlignmentPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            var lunarAlignmentAction = battleAction as LunarAlignmentAction;
            return lunarAlignmentAction.GetPurifyAmount(
                GetAmountWithoutEquation(amountModified)
            );
        }
    }
}
