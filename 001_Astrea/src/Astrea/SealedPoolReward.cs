/*
 * Reward that opens the sealed pool pick screen. It switches the game to the sealed pool
 * dice-choosing state, then instantiates the panel prefab and initializes the
 * SealedPoolDicePoolPanel in its children, which must exist.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "SealedPoolReward", menuName = "Data/Rewards/SealedPoolReward", order = 0)]
    public class SealedPoolReward : Reward {
#region Dice Rewards

        [Header("Dice Rewards")]
        [SerializeField] private GameObject sealedPoolDicePoolPanelPrefab;

#endregion
#region Func

        public override void GetReward() {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.SealedPoolRunModifierChoosingDiceState);
            Instantiate(sealedPoolDicePoolPanelPrefab).GetComponentInChildren<SealedPoolDicePoolPanel>().Initialize();

        }

#endregion
    }
}
