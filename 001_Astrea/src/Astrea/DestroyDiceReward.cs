/*
 * Reward asset that puts the game into the reward state and opens a pooled destroy-dice panel. It
 * passes the panel the after-confirm callback, then raises an event with the number of dice to
 * destroy.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Events;
using GalreNia;
using System;

namespace Astrea
{
	[CreateAssetMenu(fileName = "DestroyDiceReward", menuName = "Data/Rewards/DestroyDiceReward", order = 0)]
	public class DestroyDiceReward : ConfirmReward
	{
		[Header("Dice Rewards")] 
		[SerializeField] int diceToDestroyAmount;
		[SerializeField] IntEvent OnDestroyDiceReward;
		[SerializeField] GameObject destroyDiceRewardPanelPrefab;
		[SerializeField] MapHandler mapHandler;
		
		public int DiceToDestroyAmount => diceToDestroyAmount;

		public override void GetReward(Action OnAfterConfirmingAction = null) {
			ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
			
			// Takes the panel object from the pool by prefab name. The callback is set before the
			// event is raised, so it is in place before the round starts.
			void ShowDestroyDicePoolPanel() {
				ReferenceSingleton<PoolHandler>.Instance.GetObject(destroyDiceRewardPanelPrefab.name).GetComponent<DestroyDicePoolCanvas>().SetOnAfterConfirmingAction(OnAfterConfirmingAction);
			
				OnDestroyDiceReward.Raise(diceToDestroyAmount);
			}
			
			// In a shop the panel opens at once, with no delay.
			if (mapHandler.IsShopSetup) {
				ShowDestroyDicePoolPanel();
				return;
			}
			
			if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation) {
				// Due to the reward button showing animation we gotta add a delay
				InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () => { ShowDestroyDicePoolPanel(); });
			} else {
				ShowDestroyDicePoolPanel();
			}
		}
	}
}
