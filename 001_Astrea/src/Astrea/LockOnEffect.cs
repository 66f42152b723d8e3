/*
 * Describes the effect as the localized over-corrupt chant, a localized space and this effect's
 * own description, ignoring amount and owner.
 */
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "LockOnEffect", menuName = "Data/Battle/Effects/Sentinels/LockOnEffect")]
    public class LockOnEffect : Effect
    {
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
	        return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedOverCorruptChant() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + GetLocalizedDescription();
        }
    }
}
