/*
 * Base for assets that build a statistic's display name, with a helper that looks up localized
 * text by ID.
 */
using UnityEngine;
using Astrea;

namespace GalreNia
{
    public abstract class StatisticsCustomName : ScriptableObject
    {
        public abstract string GetCustomName(StatisticsData statisticsData);

        protected string GetLocalizedString(string ID)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID);
        }
    }
}
