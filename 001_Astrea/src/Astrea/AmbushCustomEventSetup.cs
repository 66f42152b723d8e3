/*
 * Sets up an overworld ambush. The map handler is given the ambush reward and switched to its
 * battle scene setup, and then the ambush battle scene is instantiated from the battle setup.
 */
namespace Astrea
{
    using UnityEngine;

    /// <summary>
    /// Overworld Ambush Event.
    /// </summary>
    [CreateAssetMenu(fileName = "AmbushCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/AmbushCustomEventSetup", order = 0)]
    public class AmbushCustomEventSetup : CustomEventSetup
    {
        [Header("Battle Setup")]
        [SerializeField]
        private BattleSetup battleSetup;
        [SerializeField]
        private ClearingReward ambushBattleReward;
        [SerializeField]
        private MapHandler mapHandler;
        [SerializeField]
        private NodeEnum nodeEnum;

        //	Properties -----------------------------------------------------------------------------------

        public NodeEnum NodeEnum => nodeEnum;

        public override void SetupScene()
        {
            //	Choose the proper reward.
            mapHandler.SetClearingReward(ambushBattleReward);

            mapHandler.SetBattleSceneSetupToBattle();

            //	Battle scene setup.
            battleSetup.InstantiateAmbushBattleScene();
        }
    }
}
