/*
 * Turns purification into an omen activation. DealPurification multiplies the amount by the
 * configured multiplier and fires the linked battle action through OmenLogic. Descriptions show
 * the amount alongside the battle action described at the multiplier.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ResonantBuzzEffect", menuName = "Data/Battle/Effects/Austra/ResonantBuzz Effect")]
    public class ResonantBuzzEffect : Effect
    {
        [Header("HornetDustEffect")]
        [SerializeField] private BattleAction battleAction;
        [SerializeField] private int multiplier;
        [SerializeField] private OmenLogic omenLogic;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // The Simplified Chinese text takes only the X placeholder, without the action
            // description.
            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                localizedDescription = Smart.Format(GetLocalizedDescription(), GetNumberToReplaceWithX());
            }
            else
            {
                localizedDescription = Smart.Format(GetLocalizedDescription(), GetNumberToReplaceWithX(), battleAction.GetActionDescription(multiplier).RemoveLastIfDotOrComma());
            }

            // The formatted text then passes through the base X formatting before it is returned.
            localizedDescription = FormattedDescriptionReplacedWithX(localizedDescription);
            return localizedDescription;
        }
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, battleAction.GetActionDescription(multiplier).RemoveLastIfDotOrComma());
        }

        public void DealPurification(int purificationAmount)
        {
            // Example: with a multiplier of 2, a purification of 5 activates the omen with 10.
            omenLogic.ActivateOmen(battleAction, purificationAmount * multiplier);
        }
    }
}
