/*
 * Rerolls the player's starter dice through a forge modifier. Each starter-tier die first loses
 * one copy from the pool. The random state is then seeded from the map tracker and the current
 * clearing reward count. Each die is replaced in the list by its modified version, and one copy of
 * that version is added back. With starters A and B, the pool loses one A and one B and gains one
 * modified A and one modified B.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomizedForgeStartersEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/RandomizedForgeStartersEventAction")]
    public class RandomizedForgeStartersEventAction : EventAction
    {
        [SerializeField]
        ForgeStarterDiceRewardForgeModifier forgeStarterDiceRewardForgeModifier;

        public override void ExecuteAction(EventButton eventButton)
        {
            //first, decrease all starter dice to zero counts
            var originalStarterDice = AssetsReference.Instance.DicePool.GetAllDiceFromSpecificTier(AssetsReference.Instance.StarterDieTier);
            foreach (Dice starterDice in originalStarterDice)
            {
                AssetsReference.Instance.DicePool.DecreaseDiceAmount(starterDice, 1);
            }
            //then, randomize and modify all
            RandomUtilities.SetUnityEngineRandomInitStateSeed(AssetsReference.Instance.MapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount());
            for (int i = 0; i < originalStarterDice.Count; i++)
            {
                originalStarterDice[i] = forgeStarterDiceRewardForgeModifier.GetModifiedDice(originalStarterDice[i]);
                AssetsReference.Instance.DicePool.IncreaseDiceAmount(originalStarterDice[i], 1, false);
            }
        }
    }
}
