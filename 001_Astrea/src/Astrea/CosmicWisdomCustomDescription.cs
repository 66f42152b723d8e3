/*
 * Fills the action's raw localized template with the purify action's name and a constant 1; the
 * amount string plays no part, and the action must be a CosmicWisdomAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(CosmicWisdomCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/" + nameof(CosmicWisdomCustomDescription))]
    public class CosmicWisdomCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var cosmicWisdomAction = battleAction as CosmicWisdomAction;
            return Smart.Format(GetRawLocalizedDescription(battleAction), cosmicWisdomAction.PurifyAction.GetActionName(), 1);
        }
    }
}
