/*
 * Produces action text with the localized requirement of a star ability on top. The body comes
 * either from an attached custom description or from the localized description ID formatted with
 * the amount, and the requirement line is skipped when muted.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(BaseStarRequirementBattleActionData), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/" + nameof(BaseStarRequirementBattleActionData))]
    public class BaseStarRequirementBattleActionData : BaseBattleActionData
    {
        [Header("Star Ability")]
        [SerializeField]
        private StarAbility starAbility;
        [SerializeField]
        private bool muteStarRequirement;

        public override string GetActionDescription(int amount, int bonusAmount, BattleAction battleAction, bool addTimelessTag, Dice dice = null, DiceFace diceFace = null, bool noRefreshedActionDescription = true, bool forgeDiceFace = false)
        {
            string actionDescription = "";
            // Both branches pass the amount with a zero bonus, so the bonusAmount argument never
            // reaches the text.
            if (EnableCustomDescription)
            {
                actionDescription = customBattleActionDescription.GetActionDescription(GetAmountModifiedString(amount, 0), battleAction);
            }
            else
            {
                actionDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ActionIDDescription), GetAmountModifiedString(amount, 0));
            }

            // When muted, only the body is returned, with no requirement line above it.
            if (muteStarRequirement)
            {
                return actionDescription;
            }

            return starAbility.GetLocalizedRequirement() + "\n" + actionDescription;
        }
    }
}
