/*
 * When the map picks this event, this sets the map's clearing reward to the fake Meissa battle
 * reward and resets its counter. It then spawns the meissaBattleHandler prefab, which runs the
 * encounter.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MeissaBattleCustomEventSetup", menuName = "Data/BattleSceneSetups/MeissaBattleCustomEventSetup", order = 0)]
    public class MeissaBattleCustomEventSetup : CustomEventSetup
    {
        [Header("Meissa Battle Handler")]
        [SerializeField] private GameObject meissaBattleHandler;

        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private ClearingReward meissaBattleFakeClearingReward;

        public override void SetupScene()
        {
            mapHandler.SetClearingReward(meissaBattleFakeClearingReward);
            mapHandler.ResetCurrentRewardCounter();
            base.SetupScene();
            Object.Instantiate(meissaBattleHandler);
        }
    }
}
