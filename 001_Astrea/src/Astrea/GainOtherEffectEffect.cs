/*
 * Describes and runs an effect whose action grants another effect. The celestialRegret flag
 * chooses how the description opens. It either uses the "when triggered" template with a Karma
 * effect's name, or the inscription template naming a star ability. The inscription builder is
 * public and is also called by RedemptionInscriptionEffect to phrase its own text. Activation
 * casts the action on the owner with the amount received and returns that amount.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainOtherEffectEffect", menuName = "Data/Battle/Effects/Orion/GainOtherEffect Effect")]

    public class GainOtherEffectEffect : Effect
    {
        private const string inscriptionBaseID = "InscriptionBase";

        [Header("Gain Other Effect Effect")]
        [SerializeField] private BattleActions.DefaultEffectAction effectAction;
        [SerializeField] private bool celestialRegret;
        /// <summary>
        /// Read only when celestialRegret is set; activateStarAbility is read only when it is not.
        /// </summary>
        [SerializeField, ShowIf("celestialRegret")] private KarmaEffect karmaEffect = default;
        [SerializeField, HideIf("celestialRegret")] private ActivateStarAbility activateStarAbility;


        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string descriptionText = "";

            // NO_VALUE becomes -1 before the action builds its text, on both description paths.
            if (amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }

            if (celestialRegret)
            {
                // The action text is lower-cased at its start so it reads as the second half of
                // the sentence.
                descriptionText = GetKarmaActivatedBaseDescription(effectAction.GetActionDescription(amount).LowercaseFirst());
            }
            else
            {
                descriptionText = GetInscriptionBaseDescription(activateStarAbility, effectAction.GetActionDescription(amount).LowercaseFirst());
            }

            return descriptionText + AppendedDescription();
        }

        public string GetKarmaActivatedBaseDescription(string afterKarmaActivatedDescription)
        {
            string karmaActivatedDescription = Smart.Format(localizationManager.GetLocalizedWhenTriggered(), karmaEffect.GetEffectName(), afterKarmaActivatedDescription);
            return karmaActivatedDescription;
        }

        public string GetInscriptionBaseDescription(ActivateStarAbility activateStarAbilityExternal, string afterInscriptionBaseDescription)
        {
            // The template receives, in order, the ability's name without modifiers, the follow-up
            // text and the ability's StarAbilityID.
            string inscriptionBaseDescription = Smart.Format(
                    localizationManager.GetLocalizedString(inscriptionBaseID),
                activateStarAbilityExternal.GetLocalizedNameWithoutModifiers(),
                    afterInscriptionBaseDescription,
                    activateStarAbilityExternal.StarAbilityID);
            return inscriptionBaseDescription;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The cast's outcome does not change the result: the received amount is returned as
            // is.
            effectAction.CastTargetAmount(effectOwner, effectAmount, null);

            return effectAmount;
        }
    }
}
