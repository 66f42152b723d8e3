/*
 * One asset type serves two gifts: the meissaGift flag picks which discount field in the misc omen
 * handler receives ActionValue on Initialize and is reset to zero on OmenRemoved.
 */
using UnityEngine;
using UnityEngine.Localization;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MeissasSaiphGiftOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/MeissasSaiphGift Omen Data")]
    public class MeissasSaiphGiftOmenData : OmenData
    {
        [Header("MeissasSaiphGift")]
        [SerializeField] private bool meissaGift = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            if (meissaGift)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.MeissasGiftDiscountAmount = ActionValue;
            }
            else
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.SaiphsGiftDiscountAmount = ActionValue;
            }
        }

        public override void OmenRemoved()
        {
            if (meissaGift)
            {
                // Setting zero clears this gift's discount; the other gift's field is untouched.
                ReferenceSingleton<MiscOmensHandler>.Instance.MeissasGiftDiscountAmount = 0;
            }
            else
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.SaiphsGiftDiscountAmount = 0;
            }
        }
    }
}
