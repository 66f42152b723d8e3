/*
 * Installs a SothisOmensHandler callback that plays feedback and then runs the omen's configured
 * action, and clears the callback on removal.
 */
using UnityEngine;
using GalreNia;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FervorousSundialOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/FervorousSundialOmenData")]
    public class FervorousSundialOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.FervorousSundialOmenAction = 
                () =>
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmen();
                };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.FervorousSundialOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string normalOmenDescription = GetOmenRawLocalizedDescription();
            // The action text is lowercased so it reads as the continuation of the localized
            // sentence, where it fills placeholder 0.
            string converterdBattleActionDescription = GetOmenConvertedDescriptionBattleAction().LowercaseFirst();

            return Smart.Format(normalOmenDescription,converterdBattleActionDescription);
        }
    }
}
