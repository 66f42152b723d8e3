/*
 * Event action that makes the player lose a random omen and is enabled only while at least one
 * omen is active. Its result text embeds the star blessing text of a linked
 * GainMultipleStarBlessingsRewardEventAction, though only the omen loss runs here.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ForsakenPlanetariumEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ForsakenPlanetariumEventAction", order = 0)]
    public class ForsakenPlanetariumEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;
        [SerializeField] private LoseRandomOmenReward loseRandomOmenReward = default;
        [SerializeField] private GainMultipleStarBlessingsRewardEventAction gainMultipleStarBlessingsRewardEventAction = default;

        public override void ExecuteAction(EventButton eventButton)
        {
            loseRandomOmenReward.GetReward();
        }
        public override bool IsEventButtonEnabled()
        {
            // With no active omens the button is off, so GetReward is never asked to remove from
            // an empty set.
            return playerCurrentOmens.ActiveOmens.Count > 0;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // An empty ID is passed because that action's result text ignores its argument.
            return Smart.Format(GetLocalizedString(resultTextID), gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText(""));
        }
    }
}
