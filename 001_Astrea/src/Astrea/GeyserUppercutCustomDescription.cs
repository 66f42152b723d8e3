/*
 * Fills the extra slot of the minimum-wave purify description for GeyserUppercutAction with its
 * draw sub-action's text. That text is built for DrawDiceAmount and passed through RemoveLast and
 * LowercaseFirst, so it sits inside the requirement sentence.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{

    [CreateAssetMenu(fileName = "GeyserUppercutCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/GeyserUppercutCustomDescription", order = 0)]
    public class GeyserUppercutCustomDescription : PurifyMinimunWaveCustomDescription
    {
        protected override string GetExtraActionDescription(BattleAction battleAction, string amountModified)
        {
            GeyserUppercutAction geyserUppercutAction = battleAction as GeyserUppercutAction;
            return geyserUppercutAction.DrawAction.GetActionDescription(geyserUppercutAction.DrawDiceAmount).RemoveLast().LowercaseFirst();
        }
    }
}
