/*
 * Builds an achievement description that names a boss by filling the single placeholder of the
 * fixed localized text keyed by customIdDescription. The boss name comes from the first enabled
 * source, checked in this order: a localization ID, a corrupted animal's localized name, then the
 * boss stored on a node's view data.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BossesAchievementDataCustomDescription", menuName = "Data/Achievements/BossesAchievementDataCustomDescription")]
    public class BossesAchievementDataCustomDescription : AchievementDataCustomDescription
    {
        private const string customIdDescription = "DefeatEnemyAchievement";

        [SerializeField, HideIf("hideNodeViewData")] private NodeViewData bossNodeViewData;
        [SerializeField] private bool enableBossNameID;
        [SerializeField, ShowIf("enableBossNameID")] private string bossNameID;
        [SerializeField] private bool enableBossCorruptedAnimalData;
        [SerializeField, ShowIf("enableBossCorruptedAnimalData")] private CorruptedAnimalData bossCorruptedAnimalData;

        /// <summary>
        /// Node view data is hidden in the inspector once either explicit source is enabled,
        /// because GetDescription never reads it in that case.
        /// </summary>
        private bool hideNodeViewData { get { return enableBossNameID || enableBossCorruptedAnimalData; } }

        /// <summary>
        /// The idDescription argument is ignored; the text always comes from customIdDescription.
        /// </summary>
        public override string GetDescription(string idDescription)
        {
            string description = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(customIdDescription);
            string bossName = "";

            if (enableBossNameID)
            {
                bossName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(bossNameID);
            }
            else if (enableBossCorruptedAnimalData)
            {
                bossName = bossCorruptedAnimalData.GetLocalizedName();
            }
            else if (bossNodeViewData.BossData)
            {
                bossName = bossNodeViewData.BossData.GetLocalizedName();
            }
            else
            {
                // With no boss source the name stays empty, so the text is formatted with an empty
                // placeholder; the asset name in the log shows which asset is set up wrong.
                Debug.Log("[ASTREA] MISSING BOSS DATA 3: " + this.name);
            }

            return string.Format(description, bossName);
        }
    }
}
