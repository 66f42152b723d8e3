/*
 * Swaps the player's starter dice for copies of one configured die. ExecuteAction lowers the count
 * of each starter-tier die in the dice pool by one, builds a list that holds the configured die
 * once per starter entry, marks that die as discovered, and then hands the list and the dice pool
 * to the gain-dice animation coroutine. The result text and the description panel both describe
 * the configured die.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChangeStarterWithANewDieEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ChangeStarterWithANewDieEventAction")]
    public class ChangeStarterWithANewDieEventAction : EventAction
    {
        [SerializeField]
        Dice dice;
        [SerializeField]
        GainDiceAnimation gainDiceAnimation;

        public Dice Dice => dice;

        public override void ExecuteAction(EventButton eventButton)
        {
            //first, decrease all starter dice to zero counts
            var originalStarterDice = AssetsReference.Instance.DicePool.GetAllDiceFromSpecificTier(AssetsReference.Instance.StarterDieTier);
            foreach (Dice starterDice in originalStarterDice)
            {
                // Each starter entry loses exactly one copy here. The list itself is kept so that
                // its count can size the replacement list below.
                AssetsReference.Instance.DicePool.DecreaseDiceAmount(starterDice, 1);
            }
            //then, set up new dice partition to be added
            var increaseDicesList = new System.Collections.Generic.List<Dice>();
            for (int i = 0; i < originalStarterDice.Count; i++)
            {
                // One copy is added per starter entry, so three starter entries give a list of
                // three of the configured die.
                increaseDicesList.Add(dice);
            }

            //the new die is marked as discovered right away, so it shows up correctly on dice summary
            var diceDiscoveredList = new System.Collections.Generic.List<Dice>();
            diceDiscoveredList.Add(dice);
            AssetsReference.Instance.DicesRewardsListsList.DiceDiscovered(diceDiscoveredList);

            // The two trailing arguments are passed as null.
            GalreNia.CoroutineHandler.Instance.Run(gainDiceAnimation.GetRewards(increaseDicesList, AssetsReference.Instance.DicePool, null, null));
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // The die's localized name, decorated by its tier, fills the placeholder in the result
            // text.
            return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(resultTextID), dice.DiceTier.GetDiceNameWithStars(LocalizationManager.Instance.GetLocalizedString(dice.GetNameID())));
        }

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            // The description panel shows the first face of the die.
            actionDescriptionPanel.Initialize(dice.GetDiceFaces().First(), "", null, false);
        }
    }
}
