/*
 * Lowers corruption dealt to the player through the Cellarius handler's slot, and OmenRemoved
 * clears that slot. Corruption from a non-enemy source that is not flagged ANOMALY is reduced by
 * one and the omen feedback plays. Otherwise the amount passes through unchanged.
 */
using Events;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DenticleSuitOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/DenticleSuit Omen Data")]
    public class DenticleSuitOmenData : OmenData {

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.OnPlayerCorruptedDenticleSuitAction = (corruptAmount, source, corruptionPurifyModifierEnum) =>
            {
                if(!ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source) && corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.ANOMALY)
                {
                    // Example: 5 becomes 4. There is no lower bound, so 0 becomes -1.
                    corruptAmount -= 1;
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
                return corruptAmount;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.OnPlayerCorruptedDenticleSuitAction = null;
        }
    }
}
