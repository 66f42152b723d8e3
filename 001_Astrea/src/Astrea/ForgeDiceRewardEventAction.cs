/*
 * Lets the player forge a die face. It clears the map's clearing reward, grants the forge reward,
 * and uses the reward's name and die face for the button text and the description panel.
 */
namespace Astrea
{
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    /// <summary>
    /// Event action that lets you forge a die.
    /// </summary>
    [CreateAssetMenu(fileName = "ForgeDiceRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ForgeDiceRewardEventAction", order = 0)]
    public class ForgeDiceRewardEventAction : EventAction
    {
        [Header("Forge Dice Reward Event")]
        [SerializeField]
        private ForgeDiceReward forgeDiceReward;
        [SerializeField]
        private MapHandler mapHandler;

        //	Properties -----------------------------------------------------------------------------------

        public ForgeDiceReward ForgeDiceReward => forgeDiceReward;

        public override void ExecuteAction(EventButton eventButton)
        {
            //	Set clearing reward.
            mapHandler.SetClearingReward(null);

            //	Execute forge dice reward.
            forgeDiceReward.GetReward();
        }

        /// <summary>
        /// resultTextID is ignored; the button's result text is the forge reward's name.
        /// </summary>
        public override string GetEventButtonResultText(string resultTextID)
        {
            return forgeDiceReward.RewardName;
        }

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            // Hands the forged die face to the description panel.
            actionDescriptionPanel.Initialize(forgeDiceReward.DiceFace);
        }
    }
}
