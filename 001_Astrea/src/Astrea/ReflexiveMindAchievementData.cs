/*
 * Achievement whose extra requirement is that CurrentAreaIndex equals 2 and no orbs were moved
 * during the whole battle.
 */
using UnityEngine;


namespace Astrea
{
    [CreateAssetMenu(fileName = "ReflexiveMindAchievementData", menuName = "Data/Achievements/ReflexiveMindAchievementData")]
    public class ReflexiveMindAchievementData : AchievementData
    {
        protected override bool UnlockCustomRequirementCheck()
        {
            return ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex == 2 && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.OrbsMovedWholeBattleAmount == 0;
        }
    }
}
