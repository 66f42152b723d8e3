/*
 * Reward asset that builds its name from localized text. When granted, it enters the reward state,
 * opens a pooled duplicate canvas with the after-confirm callback, and raises the duplicate event
 * once per copy. In shops and events the canvas opens at once; otherwise it waits 0.6 seconds,
 * unless reward animations are off.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Events;
using GalreNia;
using System;
using UnityEngine.Localization.SmartFormat;
using Unity.Services.Analytics;

namespace Astrea
{
	[CreateAssetMenu(fileName = "DuplicateDiceReward", menuName = "Data/Rewards/DuplicateDiceReward", order = 0)]
	public class DuplicateDiceReward : ConfirmReward
	{
		private const string duplicateDiceXTimesID = "DuplicateDiceXTimes";
		private const string duplicateAnyDieXTimesID = "DuplicateAnyDieXTimes";
		
		[Header("Prefab")] 
		[SerializeField] VoidEvent OnDuplicateDiceReward;
		[SerializeField] GameObject duplicateDiceCanvasPrefab;
		[SerializeField] MapHandler mapHandler;
		
		[Header("Description")] 
		[SerializeField]  int duplicateDiceAmount = 1;
		[SerializeField] bool anyDie;
		
		/// <summary>
		/// anyDie picks which localized pattern is used, and SmartFormat fills the pattern with
		/// duplicateDiceAmount.
		/// </summary>
		public override string GetRewardName() {
			string message = "";

			if (anyDie) {
				message = duplicateAnyDieXTimesID;
			} else {
				message = duplicateDiceXTimesID;
			}
			
			return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(message), duplicateDiceAmount);
		}

		public override void GetReward(System.Action OnAfterConfirmingAction = null) {
			ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
			
			void ShowDuplicateDicePoolPanel() {
				ReferenceSingleton<PoolHandler>.Instance.GetObject(duplicateDiceCanvasPrefab.name).GetComponent<DuplicateDicePoolCanvas>().SetOnAfterConfirmingAction(OnAfterConfirmingAction);

				// With duplicateDiceAmount set to 2, the event is raised twice.
				for (int i = 0; i < duplicateDiceAmount; i++) {
					OnDuplicateDiceReward.Raise();
				}
			}
			
			if (mapHandler.IsShopSetup || mapHandler.IsEventSetup) {
				ShowDuplicateDicePoolPanel();
				return;
			}
			
			if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation) {
				// Due to the reward button showing animation we gotta add a delay
				InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () => { ShowDuplicateDicePoolPanel(); });
			} else {
				ShowDuplicateDicePoolPanel();
			}	
		}
	}
}
