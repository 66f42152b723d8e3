/*
 * Builds a tooltip description by formatting the localized string for id, with the soul-heat
 * maximum as argument 0 and the localized end-of-enemies-turn phase as argument 1.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EvilSoulHeatCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/EvilSoulHeatCustomButtonDescriptionData", order = 0)]
    public class EvilSoulHeatCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        [SerializeField] private EvilSoulHeat evilSoulHeat;

        public override string GetLocalizedDescription(string id)
        {
            string phase = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfEnemiesTurn(false);

            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id), evilSoulHeat.EvilSoulHeatMaxCounter, phase);
        }
    }
}
