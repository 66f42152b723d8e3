/*
 * Sets up the event scene for the event the map handler has chosen. After the base setup, it hides
 * the turn counter and enters the player reward state. It then either lets the chosen setup build
 * its own scene or opens the events panel for a button event. Music comes only from the explicit
 * base.PlayBGM call, because this class overrides PlayBGM to do nothing.
 */
using FMODUnity;
using UnityEngine;
using GalreNia.Variables;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EventSetup", menuName = "Data/BattleSceneSetups/EventSetup", order = 0)]
    public class EventSetup : BattleSceneSetup
    {
        [Header("Prefabs")]
        [SerializeField] private GameObject eventsPanel;

        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private VoidEvent OnDisableTurnCounterText;

        public override void SetupScene()
        {
            base.SetupScene();

            OnDisableTurnCounterText.Raise();

            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            CustomEventSetup customEventSetup = mapHandler.CurrentCustomEventSetup;
            // These four event types build their own scenes; any other setup is handled as a
            // button event.
            if (customEventSetup is AmbushCustomEventSetup || customEventSetup is RewardCustomEventSetup || customEventSetup is MeissaBattleCustomEventSetup || customEventSetup is CorruptedChestBattleCustomEventSetup)
            {
                customEventSetup.SetupScene();
            }
            else
            {
                SetupEvent(customEventSetup as ButtonCustomEventSetup);
            }

            if (!(customEventSetup is AmbushCustomEventSetup) && !(customEventSetup is MeissaBattleCustomEventSetup))
            {
                base.PlayBGM();
            }

        }

        public override void PlayBGM() { }

        public void SetupEvent(CustomEventSetup customEventSetup)
        {
            // When the pool has no panel under the prefab's name, a pool is added for the prefab
            // and the request is repeated.
            GameObject eventsPanelObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(eventsPanel.name);
            if (eventsPanelObject == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(eventsPanel);
                eventsPanelObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(eventsPanel.name);
            }

            eventsPanelObject.GetComponent<Canvas>().worldCamera = mainCameraReference.value;

            ButtonCustomEventSetup buttonCustomEventSetup = customEventSetup as ButtonCustomEventSetup;
            eventsPanelObject.GetComponent<EventsPanel>().Initialize(buttonCustomEventSetup);
        }
    }
}
