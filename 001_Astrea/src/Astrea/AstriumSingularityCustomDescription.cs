/*
 * Describes an action that needs a minimum astrium amount and then loses all of that effect. The
 * minimum-astrium line comes from the shared minimum-astrium description asset, and the second
 * line fills the raw localized template with the lose-all phrase.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(AstriumSingularityCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(AstriumSingularityCustomDescription))]
    public class AstriumSingularityCustomDescription : CustomBattleActionDescription
    {
        [SerializeField]
        private BattleActionWithMinimumAstriumActionCustomDescription battleActionWithMinimumAstriumActionCustomDescription;

        private AstriumEffect astriumEffect
        {
            get
            {
                return battleActionWithMinimumAstriumActionCustomDescription.PlayerEffectsList.AstriumEffect;
            }
        }

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var astriumSingularity = battleAction as BattleActionWithMinimumAstriumAction;
            // Reuses the shared asset's helper, so the minimum shown follows the same
            // fixed-or-variable rule as other minimum-astrium actions.
            string minimumAstriumDescription = battleActionWithMinimumAstriumActionCustomDescription.GetMinimumAstriumDescription(astriumSingularity, amountModified);

            var rawDescription = GetRawLocalizedDescription(battleAction);
            string forEachLoseEffectDescription = Smart.Format(rawDescription, localizationManager.GetLocalizedThenLoseAllEffect(astriumEffect));

            // The requirement line comes first and the effect line after it, separated by a
            // newline.
            return minimumAstriumDescription + "\n" + forEachLoseEffectDescription;
        }
    }
}
