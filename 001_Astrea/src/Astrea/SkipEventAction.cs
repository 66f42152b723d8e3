/*
 * Skip button for an event. It tints the pressed button purple and tells the end-of-battle state
 * to go to the map without delays. After delayToGoToMap seconds it clears the clearing reward
 * through the map handler. Its result text is the localized string stored under "LeaveEvent".
 */
namespace Astrea
{
	using GalreNia;
	using GalreNia.Variables;
	using UnityEngine;

	[CreateAssetMenu(fileName = "SkipEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/SkipEventAction", order = 0)]
	public class SkipEventAction : EventAction
	{
		[SerializeField] private MapHandler mapHandler;
		[SerializeField] private float delayToGoToMap = .25f;
        private const string leaveEventID = "LeaveEvent";

        public override void ExecuteAction(EventButton eventButton)
		{
			eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
			GameStateManager.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
			InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToGoToMap, () => { mapHandler.SetClearingReward(null, true); });
		}

		public override string GetEventButtonResultText(string resultTextID)
		{
			return LocalizationManager.Instance.GetLocalizedString(leaveEventID);
		}
	}
}
