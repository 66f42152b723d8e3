/*
 * Puts a final corruption modifier into a single MiscOmensHandler slot. It trims one point off any
 * corruption of at least ActionValue, and the slot is cleared on removal.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MartyrPuppetOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/MartyrPuppet Omen Data")]
    public class MartyrPuppetOmenData : OmenData
    {
        private System.Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (corruptAmount) =>
            {
                // With ActionValue 3, an amount of 2 passes unchanged and plays no feedback, while
                // 5 becomes 4 and plays feedback. Max keeps the result at zero or above.
                if (corruptAmount < ActionValue)
                {
                    return corruptAmount;
                }

                omenInstance.EnqueueOmenFeedbackAndPlay();

                return Mathf.Max(corruptAmount - 1, 0);
            };

            MiscOmensHandler.Instance.OnPlayerCorruptedFinalModifierOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            MiscOmensHandler.Instance.OnPlayerCorruptedFinalModifierOmenAction = null;
        }
    }
}
