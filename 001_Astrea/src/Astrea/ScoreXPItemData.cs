/*
 * Defines one score-XP item: its localized label with an optional count suffix, its base value,
 * and its sort priority in the run list. GetScoreXPItemValue is virtual so subclasses can adjust
 * the value.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ScoreXPItemData", menuName = "Data/ScoreXP/ScoreXPItemData", order = 0)]
    public class ScoreXPItemData : ScriptableObject
    {
        [SerializeField] private string scoreXPItemLocalizationID;
        [SerializeField] private int scoreXPItemValue;
        [SerializeField] private int priorityOnScoreXPList;
        [SerializeField] private bool disableScoreXPItemTextAmountIfOnlyOne;

        public int PriorityOnScoreXPList => priorityOnScoreXPList;

        public string GetScoreXPItemLocalizedName(int amount)
        {
            string amountString = "";

            // With this flag set, a count of 1 shows only the name followed by a trailing space; a
            // count of 3 shows "Name (3)". Without the flag, the count always appears.
            if (disableScoreXPItemTextAmountIfOnlyOne)
            {
                if(amount > 1)
                {
                    amountString = string.Format("({0})", amount);
                }
            }
            else
            {
                amountString = string.Format("({0})", amount);
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(scoreXPItemLocalizationID) + " " + amountString;
        }

        /// <summary>
        /// Returns the configured base value; subclasses may scale it.
        /// </summary>
        public virtual int GetScoreXPItemValue()
        {
            return scoreXPItemValue;
        }
    }
}
