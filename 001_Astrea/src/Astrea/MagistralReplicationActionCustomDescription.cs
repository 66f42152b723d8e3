/*
 * Describes the action as two lines: its inner logic action, described with the parsed amount and
 * bonus, then a line that decreases the astrium effect by the action's configured amount.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(MagistralReplicationActionCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(MagistralReplicationActionCustomDescription))]
    public class MagistralReplicationActionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var magistralReplicationAction = battleAction as MagistralReplicationAction;
            string magistralReplicationLogicActionDescription = magistralReplicationAction.MagistralReplicationLogicAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
            // The decrease amount comes from the action's DecreaseAstriumAmount, so the card
            // amount does not change this line.
            string astriumDecreaseDescription = localizationManager.GetLocalizedDecreaseEffect(magistralReplicationAction.PlayerEffectsList.AstriumEffect, magistralReplicationAction.DecreaseAstriumAmount, true);
            return magistralReplicationLogicActionDescription + "\n" + astriumDecreaseDescription;
        }
    }
}
