/*
 * Describes and runs an effect that adds Astrium to its owner when triggered. The description
 * fills the "when triggered" template with the Astrium effect's name and the gain action's text,
 * then adds the appended text and a Max line built from MaxEffectAmount. ActivateEffect adds the
 * gain action's effect in the amount received and returns that amount unchanged.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CatalystEffect", menuName = "Data/Battle/Effects/Orion/Catalyst Effect")]

    public class CatalystEffect : Effect
    {
        [SerializeField] private PlayerEffectsList playerEffectsList = default;
        [SerializeField] private BattleActions.DefaultEffectAction gainAstriumAction = default;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE is mapped to -1 before the gain action builds its text, whose first letter
            // is then lower-cased to fit mid-sentence.
            string text = Smart.Format(localizationManager.GetLocalizedWhenTriggered(),
                playerEffectsList.AstriumEffect.GetEffectName(), gainAstriumAction.GetActionDescription(amount == EffectsValues.NO_VALUE ? -1 : amount).LowercaseFirst());

            text += AppendedDescription();
            text += "\n" + Smart.Format(localizationManager.GetLocalizedString("Max"), MaxEffectAmount);

            return text;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<PlayerEffects>().AddEffect(gainAstriumAction.Effect, effectAmount);

            return effectAmount;
        }
    }
}
