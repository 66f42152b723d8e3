/*
 * Builds a tiered description for a multiple soul heat tier action: up to three rows, each
 * prefixed by the minimum soul heat it needs. The row that matches the player's current soul heat
 * is shown in bold. GetActionDescription works out the thresholds and highlight flags, and
 * GetActionFormattedDescription renders each row, optionally appending reset or decrease soul heat
 * text. When neither per-row check flag is set, that text is appended once after all rows instead.
 * MultipleActionCustomDescription supplies the highlight gate and the bold wrapper.
 */
using Astrea.BattleActions;
using DebugModules;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MultipleSoulHeatTierCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/MultipleSoulHeatTierCustomDescription", order = 0)]
    public class MultipleSoulHeatTierCustomDescription : MultipleActionCustomDescription
    {
        protected enum ActionType
        {
            FIRSTACTION,
            SECONDACTION,
            THIRDACTION
        }

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            MultipleSoulHeatTierAction multipleActionAction = battleAction as MultipleSoulHeatTierAction;

            string finalDescription = "";

            // This starting value only feeds the highlight flags, which
            // GetActionFormattedDescription ignores unless IsAddHighlight is true, and in that
            // case the player's real soul heat replaces it.
            int playerAmountOfSoulHeat = 100000;
            if (IsAddHighlight())
            {
                playerAmountOfSoulHeat = multipleActionAction.GetSoulHeatAmountToUse(false);
            }

            // The first tier needs the variable amount or 10. For example, with the variable
            // amount off and a second tier minimum of 5, soul heat 12 bolds the first row, 7 bolds
            // the second row and 3 bolds the third.
            int firstActionRequiredAmount = multipleActionAction.EnableVariableActionSoulHeatAmountToUse ? GetFinalAmountWithoutEquation(amountModified) : 10;
            // The first row gets its per-row reset or decrease text when either check flag is set.
            finalDescription += GetActionFormattedDescription(multipleActionAction, multipleActionAction.BattleAction, firstActionRequiredAmount, multipleActionAction.VariableActionValue ? GetFinalAmountWithoutEquation(amountModified) : multipleActionAction.ActionValue, playerAmountOfSoulHeat >= firstActionRequiredAmount, multipleActionAction.CheckDecreaseSoulHeatOnFirstAction || multipleActionAction.CheckDecreaseSoulHeatOnFirstAndSecondAction, ActionType.FIRSTACTION) + "\n";

            // This value is only the upper bound for highlighting the second row; the row itself
            // displays SecondActionSoulHeatAmountToUse as its minimum.
            int secondActionRequiredAmount = multipleActionAction.EnableVariableActionSoulHeatAmountToUse ? GetFinalAmountWithoutEquation(amountModified) -1 : 9;
            finalDescription += GetActionFormattedDescription(multipleActionAction, multipleActionAction.SecondBattleAction, multipleActionAction.SecondActionSoulHeatAmountToUse,
                multipleActionAction.SecondActionValue, playerAmountOfSoulHeat < secondActionRequiredAmount && playerAmountOfSoulHeat >= multipleActionAction.SecondActionSoulHeatAmountToUse, multipleActionAction.CheckDecreaseSoulHeatOnFirstAndSecondAction, ActionType.SECONDACTION) + "\n";

            if (!multipleActionAction.DisableThirdAction)
            {
                // The third row shows a minimum of 0, is highlighted below the second tier
                // minimum, never gets per-row reset text and has no trailing newline.
                finalDescription += GetActionFormattedDescription(multipleActionAction, multipleActionAction.ThirdBattleAction, 0, multipleActionAction.ThirdActionValue, playerAmountOfSoulHeat < multipleActionAction.SecondActionSoulHeatAmountToUse, false, ActionType.THIRDACTION);
            }

            // Without either check flag no row received the reset or decrease text, so it is
            // appended once to the whole description.
            if (!multipleActionAction.CheckDecreaseSoulHeatOnFirstAction && !multipleActionAction.CheckDecreaseSoulHeatOnFirstAndSecondAction)
            {
                finalDescription = GetResetDecreaseSoulHeatDescription(multipleActionAction, finalDescription);
            }

            return finalDescription;

        }

        /// <summary>
        /// Renders one row. It picks the action text for the row type, fills the localized topic
        /// format with the minimum soul heat text and the action text, optionally appends reset or
        /// decrease text, and bolds the row when highlighting is allowed and addHighlight is true.
        /// </summary>
        protected string GetActionFormattedDescription(MultipleSoulHeatTierAction multipleSoulHeatTierAction, BattleAction action, int minimumSoulHeatAmount, int actionValue, bool addHighlight, bool checkDecreaseSoulHeatOnAction, ActionType actionType)
        {
            string minimumSoulHeatDescription = multipleSoulHeatTierAction.GetMinimumSoulHeatLocalized(minimumSoulHeatAmount);

            string actionDescription = "";
            if (actionType == ActionType.FIRSTACTION && multipleSoulHeatTierAction.DisableBattleActionVariable)
            {
                actionDescription = CustomFirstActionDescription(multipleSoulHeatTierAction);
            }
            else if (actionType == ActionType.SECONDACTION && multipleSoulHeatTierAction.DisableSecondBattleActionVariable)
            {
                actionDescription = CustomSecondActionDescription(multipleSoulHeatTierAction);
            }
            else if (actionType == ActionType.THIRDACTION && multipleSoulHeatTierAction.IncreaseSoulHeatBySecondActionSoulHeatAmountOnThirdAction)
            {
                actionDescription = action.GetActionDescription(actionValue);
                actionDescription = actionDescription + '\n' + localizationManager.GetLocalizedIncreasesSoulHeatHeatID(multipleSoulHeatTierAction.SecondActionSoulHeatAmountToUse).UppercaseFirst();
            }
            else if (actionType == ActionType.THIRDACTION && multipleSoulHeatTierAction.IncreaseSoulHeatByFixedAmountOnThirdAction)
            {
                actionDescription = action.GetActionDescription(actionValue);
                actionDescription = actionDescription + '\n' + localizationManager.GetLocalizedIncreasesSoulHeatHeatID(multipleSoulHeatTierAction.SoulHeatIncreaseFixedAmountOnThirdAction).UppercaseFirst();
            }
            else
            {
                actionDescription = action.GetActionDescription(actionValue);
            }

            // string.Format, not SmartFormat, fills the topic format: {0} is the minimum soul heat
            // text after RemoveLast, and {1} is the action text.
            string finalDescription = string.Format(
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedActionTopicFormat(),
                minimumSoulHeatDescription.RemoveLast(),
                actionDescription);
            if (checkDecreaseSoulHeatOnAction)
            {
                finalDescription = GetResetDecreaseSoulHeatDescription(multipleSoulHeatTierAction, finalDescription);
            }

            if (IsAddHighlight())
            {
                if (addHighlight)
                {
                    finalDescription = GetHighlightedDescription(finalDescription);
                }
            }

            return finalDescription;
        }

        

        /// <summary>
        /// Reset takes priority over decrease. When the notice is applied once to the whole
        /// description, an extra newline leaves a blank line before it; per-row use adds a single
        /// newline.
        /// </summary>
        private string GetResetDecreaseSoulHeatDescription(MultipleSoulHeatTierAction multipleSoulHeatTierAction, string description)
        {
            if (multipleSoulHeatTierAction.ResetSoulHeatAfterUse)
            {
                description = description + "\n" + ((!multipleSoulHeatTierAction.CheckDecreaseSoulHeatOnFirstAction && !multipleSoulHeatTierAction.CheckDecreaseSoulHeatOnFirstAndSecondAction) ? "\n" : "") + localizationManager.GetLocalizedResetSoulHeat();
            }
            else if (multipleSoulHeatTierAction.DecreaseSoulHeat)
            {
                description = description + "\n" + ((!multipleSoulHeatTierAction.CheckDecreaseSoulHeatOnFirstAction && !multipleSoulHeatTierAction.CheckDecreaseSoulHeatOnFirstAndSecondAction) ? "\n" : "") + multipleSoulHeatTierAction.GetDecreaseSoulHeatLocalized();
            }

            return description;
        }

        /// <summary>
        /// Returns empty text; a subclass can override it to supply the first row's text when
        /// DisableBattleActionVariable is set.
        /// </summary>
        protected virtual string CustomFirstActionDescription(MultipleSoulHeatTierAction multipleSoulHeatTierAction)
        {
            return "";
        }

        /// <summary>
        /// With IncreaseSoulHeatOnSecondAction set, the second row reads as a soul heat increase of
        /// SecondActionValue, capitalised; otherwise the row text is empty.
        /// </summary>
        protected virtual string CustomSecondActionDescription(MultipleSoulHeatTierAction multipleSoulHeatTierAction)
        {
            if (multipleSoulHeatTierAction.IncreaseSoulHeatOnSecondAction)
            {
                return (localizationManager.GetLocalizedIncreasesSoulHeatHeatID(multipleSoulHeatTierAction.SecondActionValue)).UppercaseFirst();
            }

            return "";
        }
    }

    public class MultipleActionCustomDescription : CustomBattleActionDescription
    {
        /// <summary>
        /// True only inside a battle scene whose game state is not the player reward, map or player
        /// unlockables state.
        /// </summary>
        protected bool IsAddHighlight()
        {

            if (GameScenesUtils.IsBattleScene())
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState
                    || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState
                    || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerUnlockablesState)
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the text in Unity rich text &lt;b&gt; tags so it renders bold.
        /// </summary>
        protected string GetHighlightedDescription(string description)
        {
            return "<b>" + description + "</b>";
        }
    }
}
