/*
 * Supplies a per-area neutral amount from a serialized array and fills the first three entries
 * into its localized description.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "ForgottenKnowledgeRunModifier", menuName = "Data/RunModifiers/ForgottenKnowledgeRunModifier", order = 0)]
    public class ForgottenKnowledgeRunModifier : RunModifier
    {
        [SerializeField] int[] neutralAmount;
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.ForgottenKnowledgeRunModifier = this;
        }

        /// <summary>
        /// Indexed by the current area, so the array needs an entry for every area index the map
        /// reaches.
        /// </summary>
        public int GetNeutralAmount()
        {
            return neutralAmount[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex];
        }

        /// <summary>
        /// Always reads indices 0, 1 and 2, so the array must hold at least three values.
        /// </summary>
        public override string GetLocalizedDescription()
        {
            return Smart.Format(localizedDescription, neutralAmount[0], neutralAmount[1], neutralAmount[2]);
        }
    }
}
