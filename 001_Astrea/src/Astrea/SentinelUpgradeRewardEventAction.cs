/*
 * Reward event action whose button is enabled only when a companion is active and some runtime
 * companion is below level 4.
 */
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelUpgradeRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/SentinelUpgradeRewardEventAction", order = 0)]
    public class SentinelUpgradeRewardEventAction : RewardEventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private CurrentCompanions currentCompanions = default;

        public override bool IsEventButtonEnabled()
        {
            bool enable = false;
            // With no active companions the runtime list is never scanned and the button stays
            // off; e.g. runtime levels 4 then 2 enable it on the second entry.
            if (currentCompanions.ActiveCompanions.Count > 0)
            {
                for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                {
                    if (currentCompanions.RuntimeCompanions[i].CompanionLevel < 4)
                    {
                        enable = true;
                        break;
                    }
                }
            }
            return enable;
        }
    }
}
