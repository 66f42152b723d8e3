/*
 * Builds a star-shard button's description by inserting starShardsAmount into the localized text
 * for the given key, and substitutes 0 when RunModifiersManager exists and holds a StellarHeritage
 * modifier.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea.RunModifiers;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StarShardsCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/StarShardsCustomButtonDescriptionData", order = 0)]
    public class StarShardsCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        #region Memento
        [SerializeField]
        private int starShardsAmount = 0;
        #endregion
        #region Implementation
        public override string GetLocalizedDescription(string id)
        {
            int starShardsReducedByStellarHeritage = starShardsAmount;
            // With starShardsAmount 50, {0} renders as 50, or as 0 when that modifier is present;
            // a missing manager leaves the full amount.
            if (RunModifiersManager.Instance != null && RunModifiersManager.Instance.StellarHeritageRunModifier != null)
            {
                starShardsReducedByStellarHeritage = 0;
            }

            return Smart.Format(LocalizationManager.Instance.GetLocalizedString(id), starShardsReducedByStellarHeritage);
        }
        #endregion
    }
}
