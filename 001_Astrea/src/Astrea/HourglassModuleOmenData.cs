/*
 * Adds a feedback-only callback on SothisOmensHandler on top of the inherited start-of-battle
 * behaviour.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HourglassModuleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/HourglassModuleOmenData")]
    public class HourglassModuleOmenData : OnStartOfBattleOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            // The callback is set before base.Initialize and cleared before base.OmenRemoved, so
            // it is in place while the base setup runs.
            ReferenceSingleton<SothisOmensHandler>.Instance.HourglassModuleOmenAction =
                () =>
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                };
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.HourglassModuleOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            return GetOmenRawLocalizedDescription()+"\n"+GetStartOfBattleFormatedDescription();
        }
    }
}
