/*
 * Scene setup for the shop. After the base setup it hides the turn counter, puts the game in the
 * player reward state and grants the current map reward. Background music is raised only outside
 * Astrea's Heart.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopSetup", menuName = "Data/BattleSceneSetups/ShopSetup", order = 0)]
    public class ShopSetup : BattleSceneSetup
    {
        [SerializeField] private VoidEvent OnDisableTurnCounterText;

        public override void SetupScene()
        {
            base.SetupScene();

            OnDisableTurnCounterText.Raise();
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            mapHandler.CurrentReward.GetReward();
        }

        public override void PlayBGM()
        {
            if (!mapHandler.IsOnAstreasHeart)
            {
                OnPlayBGM.Raise();
            }
        }
    }
}
