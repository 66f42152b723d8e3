/*
 * Installs two SothisOmensHandler hooks under the TaintedKhepresh names: a feedback-only callback
 * and a relief modifier that adds the omen's ActionValue to an effect amount. Both are cleared on
 * removal.
 */
using UnityEngine;
using GalreNia;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RegalKhepreshOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/RegalKhepreshOmenData")]
    public class RegalKhepreshOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.TaintedKhepreshOmenAction = 
                () =>
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                };

            ReferenceSingleton<SothisOmensHandler>.Instance.TaintedKhepreshReliefOmenAction =
                (effectAmount) =>
                {
                    // With an effect amount of 3 and an ActionValue of 2, returns 5.
                    return effectAmount + ActionValue;
                };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.TaintedKhepreshOmenAction = null;
            ReferenceSingleton<SothisOmensHandler>.Instance.TaintedKhepreshReliefOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string normalOmenDescription = GetOmenRawLocalizedDescription();

            // The end-of-turn text, lowercased and shortened by RemoveLast, fills placeholder 0;
            // ActionValue fills placeholder 1.
            string wheneverARelieve = ReferenceSingleton<LocalizationManager>.Instance
                .GetLocalizedAtTheEndOfYourTurn(false).LowercaseFirst().RemoveLast();

            return Smart.Format(normalOmenDescription, wheneverARelieve, ActionValue);
        }
    }
}
