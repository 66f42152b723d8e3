/*
 * Changes a purify value of exactly 1 into a configured amount while the omen is held, on top of
 * the base start-of-battle setup. The mapping delegate goes into the single EntropyHoodOmenAction
 * slot on MiscOmensHandler and is cleared on removal.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/EntropyHood Omen Data", fileName = "EntropyHoodOmenData")]
    public class EntropyHoodOmenData : OnStartOfBattleOmenData
    {
        [SerializeField]
        private int purifyIncreaseValue;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.EntropyHoodOmenAction =
                (value) => value == 1 ? purifyIncreaseValue : value;
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<MiscOmensHandler>.Instance.EntropyHoodOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The omen's own line comes before the base start-of-battle description.
            return Smart.Format(GetOmenRawLocalizedDescription(), purifyIncreaseValue) + "\n" + base.OmenConvertedDescription();
        }
    }
}
