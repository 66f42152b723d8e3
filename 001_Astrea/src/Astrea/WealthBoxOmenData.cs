/*
 * Installs a MiscOmensHandler callback that grants ActionValue gold and saves gold whenever the
 * dice pool holds more than TriggerAmount dice. Removal clears the slot. The description fills the
 * raw text with TriggerAmount and ActionValue.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "WealthBoxOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/WealthBoxOmenData")]
    public class WealthBoxOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.WealthBoxOmenAction = () =>
            {
                // The comparison is strictly greater. With a TriggerAmount of 10, a pool of 10
                // dice gives nothing and a pool of 11 pays out.
                if (ReferenceSingleton<AssetsReference>.Instance.DicePool.GetDicesAmount() > TriggerAmount)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(ActionValue);
                    // Gold is saved right after it changes.
                    ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveGold(true);
                }
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.WealthBoxOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(GetOmenRawLocalizedDescription(), TriggerAmount, ActionValue);
        }
    }
}
