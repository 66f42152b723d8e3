/*
 * On each player convert, purifies every converted enemy-owned die's ActionOwner by ActionValue
 * through its CorruptionStats. Feedback plays once per enemy die, and player dice in the list are
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LuminaryBookmarkOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/LuminaryBookmarkOmenData")]
    public class LuminaryBookmarkOmenData : ConvertOmenData
    {
        protected override System.Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return (List<DiceInstance> diceInstances) =>
            {
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    if (diceInstances[i].DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                    {
                        // A GetComponent miss here would leave nothing to purify, so enemy owners
                        // are expected to carry CorruptionStats.
                        diceInstances[i].ActionOwner.GetComponent<CorruptionStats>().Purify(ActionValue);
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                    }
                }
            };
        }
    }
}
