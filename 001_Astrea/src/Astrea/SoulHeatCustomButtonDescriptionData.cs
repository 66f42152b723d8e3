/*
 * Builds the localized tooltip for the Soul Heat button by filling the template for the given id
 * with two arguments. The first is the start-of-turn wording followed by the reset wording with
 * its first letter lowercased; the second is the heat cap.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SoulHeatCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/SoulHeatCustomButtonDescriptionData", order = 0)]
    public class SoulHeatCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        [SerializeField] SoulHeat soulHeat;

        public override string GetLocalizedDescription(string id)
        {
            LocalizationManager localizationManager = ReferenceSingleton<LocalizationManager>.Instance;
            string soulHeatEndTurnString = localizationManager.GetLocalizedAtTheStartOfYourTurn(true) + StringExtensions.LowercaseFirst(localizationManager.GetLocalizedResetSoulHeat());

            // The second argument is the infinity sign while the sundial omen is active, otherwise
            // the SoulHeat asset's maximum, so templates use index 1 for the cap.
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id), soulHeatEndTurnString,
            ReferenceSingleton<SothisOmensHandler>.Instance.IsFervorousSundialOmenActive() ? "∞" : soulHeat.MaxSoulHeat.ToString());
        }
    }
}
