/*
 * Builds the health bar tooltip from the player's current and maximum hearts, held in the run data
 * of the AssetsReference singleton.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HealthBarDescriptionData", menuName = "Data/UIDescriptionData/HealthBarDescriptionData", order = 0)]
    public class HealthBarDescriptionData : ButtonDescriptionData
    {
        [Header("Hearts Button")]
        [SerializeField] bool heartsPreviewButton = false;

        public override string ButtonDescription => GetDescription();

        string GetDescription()
        {
            // The preview variant puts the hearts line from the "HealthBar_D" string first, then a
            // second line where the asset's own description receives the click-input string.
            if (heartsPreviewButton)
                return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("HealthBar_D"),
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts,
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts)
                        + "\n" + Smart.Format(GetLocalizedDescription(), GetLocalizedClickInputString());

            // With 3 hearts out of 5, placeholders {0} and {1} in the description receive 3 and 5.
            return Smart.Format(GetLocalizedDescription(),
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts,
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts);
        }
    }
}
