/*
 * Adds an orb-casting line to the inherited effect-with-star-requirement text: the orb named by
 * the action's star ability, cast KarmicOrbActivationAmount times.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MercifulConvergenceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/MercifulConvergenceCustomDescription", order = 0)]
    public class MercifulConvergenceCustomDescription : EffectStarRequirementCustomDescription
    {
        protected override string GetActionLocalizedDescription(string amountModified, BattleAction battleAction)
        {
            MercifulConvergenceAction mercifulConvergenceAction = battleAction as MercifulConvergenceAction;

            // The star ability's sprite tag followed by its unmodified localized name, inserted
            // into the cast-orb template.
            string spritedStar = mercifulConvergenceAction.StarAbility.StarAbilityID.GetSpriteText() + mercifulConvergenceAction.StarAbility.GetLocalizedNameWithoutModifiers();
            string castOrb = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(), spritedStar);
            castOrb = localizationManager.GetLocalizedXTimesFormatted(castOrb, mercifulConvergenceAction.KarmicOrbActivationAmount);

            // The base text comes from the inherited effectCustomDescription reference, so that
            // field must also be set on this asset.
            return base.GetActionLocalizedDescription(amountModified, battleAction) + "\n" + castOrb;
        }
    }
}
