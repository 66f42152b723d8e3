using UnityEngine;
using TMPro;

namespace Astrea.RunModifiers
{
    public class RunCustomizationButtonText : MonoBehaviour
    {
        /// <summary>
        /// Shows the given text only once Astrea level two is unlocked; before that the label shows
        /// localized question marks.
        /// </summary>
        public void CheckShowQuestionMarkBeforeDefeatingAstrea(string localizedText)
        {
            if (ReferenceSingleton<AssetsReference>.Instance.SaveSystem.IsAstreaLevelTwoUnlockedOnMoonie())
            {
                GetComponent<TextMeshProUGUI>().SetText(localizedText);
            }
            else
            {
                // This has to be done because by this moment, the localization is not ready yet and calling ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes(); here would not return the correct string.
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    GetComponent<TextMeshProUGUI>().SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes());
                }, false);
            }
        }
    }
}
