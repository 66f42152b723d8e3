using GalreNia.Variables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>A Forge Reward ScriptableObject.</summary>
    [CreateAssetMenu(fileName = "ForgeReward", menuName = "Data/Rewards/ForgeReward")]
    public class ForgeReward : Reward
    {
        [Header("Forge Dice Rewards")]
        [SerializeField] private List<ForgeDiceReward> forgeDiceRewards;
        [SerializeField] private int optionsAmount;
        
        [Header("Events Panel")]
        [SerializeField] private GameObject eventsPanel;
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private GameObjectReference eventsPanelReference;
        
        /// <summary>Starts getting the Forge Dice Rewards.</summary>
        public override void GetReward()
        {
            // The events panel is created once and reused by every later forge reward.
            if (eventsPanelReference.value == null) //Create EventsPanel and assign mainCamera to EventsPanel canvas.
            {
                eventsPanelReference.value = Instantiate(this.eventsPanel);
                eventsPanelReference.value.GetComponent<Canvas>().worldCamera = mainCameraReference.value; //First time only it gets the camera.
            }

            EventsPanel eventsPanel = eventsPanelReference.value.GetComponent<EventsPanel>(); //Gets the event panel script
            string rewardName = RewardName; //Get the event panel title 
            // Picks optionsAmount offers at random from forgeDiceRewards.
            Reward[] rewardOptions = forgeDiceRewards.PickRandom(optionsAmount).ToArray(); //Pick the reward options
            eventsPanel.Initialize(rewardName, rewardOptions); //Initialize the event panel with the information
        }
    }
}
