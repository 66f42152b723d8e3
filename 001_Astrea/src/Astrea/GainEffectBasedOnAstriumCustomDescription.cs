/*
 * Composes a three-line description. The first line is a synthetization gain line. The second is a
 * where-X line built from the effect action's -1 description and the rounded-up synthetization
 * base. The third casts the configured orb a number of times. amountModified is never read, so the
 * text does not change with modifiers.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainEffectBasedOnAstriumCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/GainEffectBasedOnAstriumCustomDescription", order = 0)]
    public class GainEffectBasedOnAstriumCustomDescription : CustomBattleActionDescription
    {
        /// <summary>
        /// Localization keys for the first line's template and for the base text that defines X.
        /// </summary>
        private const string synthetizationGainAstriumIfLessThanXAstriumID = "SynthetizationGainAstriumIfLessThanXAstrium";
        private const string synthetizationBaseID = "SynthetizationBase";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            GainEffectBasedOnAstriumAction gainEffectBasedOnAstriumAction = battleAction as GainEffectBasedOnAstriumAction;

            //Use star abilities
            string spritedStar = gainEffectBasedOnAstriumAction.OrbToCast.StarAbilityID.GetSpriteText() + gainEffectBasedOnAstriumAction.OrbToCast.GetLocalizedNameWithoutModifiers();
            string starAbilityCastEffect = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(), spritedStar);
            // Wraps the cast-orb phrase with the OrbCastAmount repetition wording.
            starAbilityCastEffect = localizationManager.GetLocalizedXTimesFormatted(starAbilityCastEffect, gainEffectBasedOnAstriumAction.OrbCastAmount);

            // The gain template is filled with the fixed values 9 and 1. The effect description,
            // built with -1 and trimmed by RemoveLast, is paired by GetLocalizedWhereX with the
            // base text, whose {0} takes the localized rounded-up wording.
            return Smart.Format(localizationManager.GetLocalizedString(synthetizationGainAstriumIfLessThanXAstriumID), 9, 1)
                                      + "\n" + localizationManager.GetLocalizedWhereX(gainEffectBasedOnAstriumAction.GainEffectAction.GetActionDescription(-1).RemoveLast(),
                                                                                      false,
                                                                                      Smart.Format(localizationManager.GetLocalizedString(synthetizationBaseID),
                                                                                      localizationManager.GetLocalizedRoundedUp())) + "\n" +
                                                                                      starAbilityCastEffect;
        }
    }
}
