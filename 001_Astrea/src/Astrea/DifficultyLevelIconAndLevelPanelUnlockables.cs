/*
 * Shows a notice that a difficulty level was unlocked, with the level's icon and a localized
 * message. It picks the Anomaly or Astrea strings from the level's AnomalyLevel flag. Initialize
 * activates the object. A hidden level gets a fixed message, while a normal level gets the
 * unlocked level number from run data formatted into the message.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DifficultyLevelIconAndLevelPanelUnlockables : MonoBehaviour
    {
        /// <summary>
        /// Localization keys; the WithNumber entries are format strings that receive the unlocked
        /// level number.
        /// </summary>
        private const string anomalyLevelUnlockedWithNumberID = "AnomalyLevelUnlockedWithNumberAndExclamation";
        private const string astreaLevelUnlockedWithNumberID = "AstreaLevelUnlockedWithNumberAndExclamation";
        private const string hiddenAnomalyLevelUnlockedWithExclamationID = "HiddenAnomalyLevelUnlockedWithExclamation";
        private const string hiddenAstreaLevelUnlockedWithExclamationID = "HiddenAstreaLevelUnlockedWithExclamation";        

        [SerializeField] private TextMeshProUGUI unlockedItemText;
        [SerializeField] private ZoomableInstance zoomableIcon;
        [SerializeField] private Image difficultyLevelIcon;
        [SerializeField] private DifficultyLevel difficultyLevel;

        /// <summary>
        /// Read-only access to the zoomable icon for other components.
        /// </summary>
        public ZoomableInstance ZoomableIcon => zoomableIcon;

        public void Initialize(bool hiddenDifficultyLevelUnlocked)
        {
            gameObject.SetActive(true);
            difficultyLevelIcon.sprite = hiddenDifficultyLevelUnlocked ? difficultyLevel.HiddenLevelSprite : difficultyLevel.NonHiddenLevelSprite;
            if (hiddenDifficultyLevelUnlocked)
            {
                unlockedItemText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(difficultyLevel.AnomalyLevel ? hiddenAnomalyLevelUnlockedWithExclamationID : hiddenAstreaLevelUnlockedWithExclamationID));
            }
            else
            {
                // The localized string goes to string.Format with a single argument, the Anomaly
                // or Astrea unlocked number from PlayerRunData.
                unlockedItemText.SetText(string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(difficultyLevel.AnomalyLevel ? anomalyLevelUnlockedWithNumberID : astreaLevelUnlockedWithNumberID), difficultyLevel.AnomalyLevel ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GetAnomalyLevelUnlockedNumberForUnlockables() : ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GetAstreaLevelUnlockedNumberForUnlockables()));										
            }
        }
    }
}
