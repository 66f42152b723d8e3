/*
 * Leave button for an event. It tells the end-of-battle state to go to the map without delays.
 * After delayToGoToMap seconds it clears the clearing reward through the map handler. Its result
 * text is the localized string stored under "Leave".
 */
namespace Astrea
{
	using GalreNia;
	using UnityEngine;

	[CreateAssetMenu(fileName = "LeaveEventShrineAction", menuName = "Data/BattleSceneSetups/Events/EventActions/LeaveEventShrineAction", order = 0)]
	public class LeaveEventShrineAction : EventAction
	{
		[SerializeField] private MapHandler mapHandler;
		[SerializeField] private float delayToGoToMap = .25f;
        private const string leaveID = "Leave";

        public override void ExecuteAction(EventButton eventButton)
		{
			GameStateManager.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;

			// The no-delay flag is already set when this delayed call runs SetClearingReward with
			// a null reward.
			InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToGoToMap, () => { mapHandler.SetClearingReward(null, true); });
		}

		public override string GetEventButtonResultText(string resultTextID)
		{
            return LocalizationManager.Instance.GetLocalizedString(leaveID);
		}
	}
}
