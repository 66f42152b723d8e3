/*
 * When the map picks this event, this points the map's clearing reward at
 * corruptedChestClearingReward and resets the current reward counter. It then runs the empty base
 * setup and spawns a copy of the corruptedChestBattleHandler prefab, which runs the rest of the
 * event.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedChestBattleCustomEventSetup", menuName = "Data/BattleSceneSetups/CorruptedChestBattleCustomEventSetup", order = 0)]
    public class CorruptedChestBattleCustomEventSetup : CustomEventSetup
    {
        [Header("Meissa Battle Handler")]
        [SerializeField] private GameObject corruptedChestBattleHandler;

        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private ClearingReward corruptedChestClearingReward;

        public override void SetupScene()
        {
            mapHandler.SetClearingReward(corruptedChestClearingReward);
            mapHandler.ResetCurrentRewardCounter();
            base.SetupScene();
            Object.Instantiate(corruptedChestBattleHandler);
        }
    }
}
