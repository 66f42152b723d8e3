/*
 * Builds the text for a draw action whose draw count depends on an effect. The raw localized
 * template receives the action's divider and a localized phrase for reducing the astrium effect
 * afterwards.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "AlchemicalRevelationCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(AlchemicalRevelationCustomDescription))]
    public class AlchemicalRevelationCustomDescription : CustomBattleActionDescription
    {
        [SerializeField]
        private BattleActionWithMinimumAstriumActionCustomDescription battleActionWithMinimumAstriumActionCustomDescription;
        [SerializeField]
        private DrawAction defaultDrawAction;

        /// <summary>
        /// The astrium effect comes from the effects list of the referenced minimum-astrium
        /// description asset, so that asset must be assigned.
        /// </summary>
        private AstriumEffect astriumEffect
        {
            get
            {
                return battleActionWithMinimumAstriumActionCustomDescription.PlayerEffectsList.AstriumEffect;
            }
        }

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string drawDescription = defaultDrawAction.GetActionDescription(-1).RemoveLast();

            var drawAction = battleAction as DrawAction;
            var thenActionText = localizationManager.GetLocalizedThenDecreaseEffect(astriumEffect, drawAction.DecreaseEffectAmount);
            // Template slot 0 receives the draw action's divider and slot 1 the decrease phrase,
            // which is built from the action's DecreaseEffectAmount.
            return Smart.Format(GetRawLocalizedDescription(battleAction), drawAction.DrawAmountBasedOnEffectDivider, thenActionText);
        }
    }
}
