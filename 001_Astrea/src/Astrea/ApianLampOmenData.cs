/*
 * A drawback omen that raises the ApianLampOmenDataActive flag on AustraOmensHandler while held
 * and lowers it on removal, around the base class's own setup and teardown. Its description stacks
 * three lines: the base text, the minimum-dodge rule filled with the Austra dodge floor from the
 * effects list, and the raw localized description.
 */
using GalreNia;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Austra/ApianLampOmenData", fileName = "ApianLampOmenData")]
    public class ApianLampOmenData : GainSomethingWithDrawBackOmenData
    {
        [SerializeField]
        private EffectsList effectsList;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            // The flag is set before base.Initialize, so it is already true during the base setup.
            ReferenceSingleton<AustraOmensHandler>.Instance.ApianLampOmenDataActive = true;
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.ApianLampOmenDataActive = false;
            // Cleared before the base teardown, mirroring the order in Initialize.
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            return base.OmenConvertedDescription() + "\n"
                + Smart.Format(localizationManager.GetLocalizedDodgeCantBeLower(), effectsList.DodgeEffect.MinimumDodgeAmountOnAustra) + "\n"
                + GetOmenRawLocalizedDescription();
        }
    }
}
