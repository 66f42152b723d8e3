/*
 * Describes a MultiStarAction as one topic line per orb, each labelled with its star ability's
 * sprite text and name, with optional highlighting and an optional orb-moving line at the end. In
 * one-orb-good mode it writes two lines, the chosen orb's action and an other-orbs action.
 * Otherwise it writes the cosmic, devotion, karmic and knowledge orb actions in that order.
 * GetActionFormattedDescription formats each line and treats a null star ability as the other-orbs
 * line.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MultiStarCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/MultiStarCustomDescription", order = 0)]

    public class MultiStarCustomDescription : MultipleActionCustomDescription
    {
        /// <summary>
        /// Localization key for the label that replaces a star ability name on the other-orbs line.
        /// </summary>
        private const string otherOrbsID = "OtherOrbs";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            MultiStarAction multiStarAction = battleAction as MultiStarAction;

            // Base amount with the equation stripped. Every orb line uses it unless the
            // one-orb-good custom amount is enabled for the chosen orb.
            int amount = GetAmountWithoutEquation(amountModified);
            string description = "";
            if (multiStarAction.OneOrbGoodAction)
            {
                //GoodAction

                description += GetActionFormattedDescription(multiStarAction.OneOrbGoodActionStarAbility, multiStarAction.GetBattleActionForOneOrbGoodDescription(), multiStarAction.EnableOneOrbGoodCustomAmount ? multiStarAction.OneOrbGoodCustomAmount : amount, multiStarAction) + "\n";

                description += GetActionFormattedDescription(null, multiStarAction.GetBattleActionOtherOrbsOrbGoodDescription(), amount, multiStarAction);
            }
            else
            {
                description += GetActionFormattedDescription(multiStarAction.CosmicOrbStarAbility, multiStarAction.CosmicOrbAction, amount, multiStarAction) + "\n";

                description += GetActionFormattedDescription(multiStarAction.DevotionOrbStarAbility, multiStarAction.DevotionOrbAction, amount, multiStarAction) + "\n";

                description += GetActionFormattedDescription(multiStarAction.KarmicOrbStarAbility, multiStarAction.KarmicOrbAction, amount, multiStarAction) + "\n";

                description += GetActionFormattedDescription(multiStarAction.KnowledgeOrbStarAbility, multiStarAction.KnowledgeOrbAction, amount, multiStarAction);
            }

            if (multiStarAction.MoveOrbsAfterCasting)
                description += "\n\n" + multiStarAction.MoveOrbsAction.GetActionDescription(Mathf.Abs(multiStarAction.MoveOrbAmount));

            return description;
        }

        string GetActionFormattedDescription(StarAbility starAbility, BattleAction battleAction, int actionValue, MultiStarAction multiStarAction)
        {
            bool isOtherOrbs = starAbility == null;

            string description = battleAction.GetActionDescription(actionValue);

            string starAbilityName = isOtherOrbs ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(otherOrbsID) : starAbility.StarAbilityID.GetSpriteText() + starAbility.GetLocalizedNameWithoutModifiers();

            // The topic format takes the label as {0} and the description as {1}. For star ability
            // lines its first two characters, the dash, are sliced off below, so the format must
            // be at least two characters long.
            string topicFormat = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedActionTopicFormat();

            //if is not other orbs, remove the dash
            if (!isOtherOrbs)
                topicFormat = topicFormat[2..];

            string actionTopicFormat = string.Format(topicFormat, starAbilityName, description);

            // Highlighting is considered only when the base class's IsAddHighlight allows it.
            // Otherwise the line is returned unhighlighted.
            if (IsAddHighlight())
            {
                bool highlight = false;

                // In one-orb-good mode, the other-orbs line is highlighted exactly when the chosen
                // orb's ability is not, so the two lines always take opposite states.
                if (multiStarAction.OneOrbGoodAction)
                {
                    //isOtherOrbs is true when it's the other orbs description
                    //so, if it's the other orbs description, then the orb good star ability has to be different
                    if (isOtherOrbs)
                        highlight = !multiStarAction.AddHighlightToDescription(multiStarAction.OneOrbGoodActionStarAbility);
                    //star ability is different
                    else
                        highlight = multiStarAction.AddHighlightToDescription(starAbility);
                }
                else
                {
                    // Outside that mode, each orb line follows AddHighlightToDescription for its
                    // own ability.
                    highlight = multiStarAction.AddHighlightToDescription(starAbility);
                }

                if (highlight)
                    actionTopicFormat = GetHighlightedDescription(actionTopicFormat);
            }

            return actionTopicFormat;
        }
    }
}
