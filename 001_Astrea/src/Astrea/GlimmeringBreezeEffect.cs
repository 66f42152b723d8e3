/*
 * On activation, decreases the inherited effect on the owner by the full activation amount and
 * returns 0 as the remaining amount.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "GlimmeringBreezeEffect", menuName = "Data/Battle/Effects/Austra/GlimmeringBreeze Effect")]
    public class GlimmeringBreezeEffect : LoseEffectEndOfTurnEffect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount, true);
            return 0;
        }
    }
}
