/*
 * Overrides only the first action line of the multiple soul heat tier description, using the
 * action's raw localized description text.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SpreadEssenceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/SpreadEssenceCustomDescription", order = 0)]
    public class SpreadEssenceCustomDescription : MultipleSoulHeatTierCustomDescription
    {
        protected override string CustomFirstActionDescription(MultipleSoulHeatTierAction multipleSoulHeatTierAction)
        {
            return GetRawLocalizedDescription(multipleSoulHeatTierAction);
        }
    }
}
