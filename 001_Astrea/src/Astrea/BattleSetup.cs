/*
 * Scene setup asset: stops the current music, runs the base setup, then starts a battle with the
 * bag and discard reset; the ambush variant skips the Sothis tutorial check and passes the ambush
 * flag.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleSetup", menuName = "Data/BattleSceneSetups/BattleSetup")]
    public class BattleSetup : BattleSceneSetup
    {
        [SerializeField] private VoidEvent OnStopCurrentBGM;

        public override void SetupScene()
        {
            OnStopCurrentBGM.Raise();

            GameStateManager.Instance.CheckSothisTutorial();

            base.SetupScene();

            BattleHandler.Instance.InitializeBattle(false, true);
        }

        public void InstantiateAmbushBattleScene()
        {
            OnStopCurrentBGM.Raise();

            base.SetupScene();

            BattleHandler.Instance.InitializeBattle(true, true);
        }

        public override void PlayBGM()
        {
        }
    }
}
