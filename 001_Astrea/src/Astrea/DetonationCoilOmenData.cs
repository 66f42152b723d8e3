/*
 * Runs the omen logic against an enemy whenever some of its corruption is blocked, scaled by the
 * amount blocked. Initialize sets the single blocked-corruption callback on the Hevelius handler
 * instead of joining the base corrupt-enemy list, and OmenRemoved sets that callback back to null.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DetonationCoilOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/DetonationCoilOmenData")]
    public class DetonationCoilOmenData : OnPlayerCorruptEnemyOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            // Plain assignment replaces any callback already set, and base.Initialize is not
            // called, so no minimum corrupt amount is checked on this path.
            ReferenceSingleton<HeveliusOmensHandler>.Instance.OnEnemyCorruptionBlockedAction = delegate (GameObject enemyTarget, int corruptionBlockedAmount)
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();

                // With 3 corruption blocked and ActionValue 2, the logic runs with a value of 6.
                OmenLogic.ActivateOmen(null, corruptionBlockedAmount * ActionValue, enemyTarget);
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.OnEnemyCorruptionBlockedAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string omenLogicDescription = OmenLogic.GetLocalizedOmenLogicDescription(BattleAction, ActionValue);

            return GetOnCorruptEnemyDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedForEach(), LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(omenLogicDescription), GetOmenRawLocalizedDescription());
        }
    }
}
