/*
 * Old assembler gold option. It plays the skill animation through the duplicate companion action,
 * so both actions share one set of animation names, then sets the clearing reward through the
 * base.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OldAssemblerGoldRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/OldAssemblerGoldRewardEventAction")]
    public class OldAssemblerGoldRewardEventAction : RewardEventAction
    {
        [SerializeField]
        OldAssemblerDuplicateCompanionRewardEventAction oldAssemblerDuplicateCompanionRewardEventAction;

        public override void ExecuteAction(EventButton eventButton)
        {
            oldAssemblerDuplicateCompanionRewardEventAction.ChangeOldAssemblerSkeletonAnimation(eventButton);
            base.ExecuteAction(eventButton);
        }
    }
}
