/*
 * Supplies the name and description shown when a difficulty level is unlocked, for the track
 * chosen by the DifficultyLevel asset. The name is a localized pattern filled with the unlocked
 * level number. When the current run's level is the second-to-last entry, a separate hidden-level
 * string is used instead. The description joins the unlocked level's description, the track's info
 * text and its unlocked count.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DifficultyLevelUnlockedDescriptionData", menuName = "Data/UIDescriptionData/DifficultyLevelUnlockedDescriptionData", order = 0)]
    public class DifficultyLevelUnlockedDescriptionData : ButtonDescriptionData
    {
        [SerializeField] private DifficultyLevel difficultyLevel;

        private const string anomalyLevelUnlockedWithNumberID = "AnomalyLevelUnlockedWithNumber";
        private const string astreaLevelUnlockedWithNumberID = "AstreaLevelUnlockedWithNumber";
        private const string hiddenAnomalyLevelUnlockedID = "HiddenAnomalyLevelUnlocked";
        private const string hiddenAstreaLevelUnlockedID = "HiddenAstreaLevelUnlocked";

        protected override string GetLocalizedName()
        {
            if (difficultyLevel.AnomalyLevel)
            {
                // For example, with 8 level entries, a run at level 6 gets the hidden-level name.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == difficultyLevel.DifficultyLevelDatas.Length - 2)
                {
                    return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(hiddenAnomalyLevelUnlockedID);
                }
            }

            else
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel == difficultyLevel.DifficultyLevelDatas.Length - 2)
                {
                    return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(hiddenAstreaLevelUnlockedID);
                }
            }

            // Reached whenever the run level is not the second-to-last one; string.Format puts the
            // number from GetLevelUnlocked into the localized pattern.
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(difficultyLevel.AnomalyLevel ? anomalyLevelUnlockedWithNumberID : astreaLevelUnlockedWithNumberID), GetLevelUnlocked());
        }

        private int GetLevelUnlocked()
        {
            if (difficultyLevel.AnomalyLevel == false)
            {
                return ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GetAstreaLevelUnlockedNumberForUnlockables();
            }
            else
            {
                return ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GetAnomalyLevelUnlockedNumberForUnlockables();
            }
        }

        protected override string GetLocalizedDescription()
        {
            // Two line breaks separate the level's description from the info text, and one
            // separates the info from the unlocked count.
            return "" + difficultyLevel.GetLocalizedDifficultyLevelDescription(GetLevelUnlocked()) + "\n\n"
                    + difficultyLevel.GetDifficultyLevelInfoDescription() + "\n"
                + difficultyLevel.GetUnlockedAmountLocalizedUnlockable();
        }
    }
}
