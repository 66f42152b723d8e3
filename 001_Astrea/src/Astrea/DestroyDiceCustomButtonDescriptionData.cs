/*
 * Formats the localized description for the given id with the number of dice to destroy. That
 * number comes from the first reward of the serialized location's clearing reward.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DestroyDiceCustomButtonDescriptionData",
        menuName = "Data/UIDescriptionData/DestroyDiceCustomButtonDescriptionData", order = 0)]
    public class
        DestroyDiceCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        [SerializeField] private RewardLocation destroyDiceLocation;

        public override string GetLocalizedDescription(string id)
        {
            // The first reward must be a DestroyDiceReward; the as-cast yields null otherwise.
            DestroyDiceReward destroyDiceReward =
                destroyDiceLocation.GetClearingReward().Rewards.First() as DestroyDiceReward;
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id),
                destroyDiceReward.DiceToDestroyAmount);
        }
    }
}
