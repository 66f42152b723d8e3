/*
 * A start-of-turn omen that also sets a flag on the Sothis omens handler singleton. The flag is
 * set true before the base initialization registers the turn actions, and set false before the
 * base removal runs. The description adds one extra localized line.
 */
using UnityEngine;
using GalreNia.Utils;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BehenianHourglassOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/BehenianHourglassOmenData")]
    public class BehenianHourglassOmenData : OnStartOfTurnOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.BehenianHourglassActive = true;
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.BehenianHourglassActive = false;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // The text for the key BehenianChakram_D goes on its own line after the full base
            // start-of-turn description.
            return base.OmenConvertedDescription() + "\n" + localizationManager.GetLocalizedString("BehenianChakram_D");
        }
    }
}
