/*
 * A boost variant whose removal clears the owner's boosted dice state instead of running the base
 * removal.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BossLinkBoostEffect", menuName = "Data/Battle/Effects/BossLinkBoost Effect")]
    public class BossLinkBoostEffect : BoostEffect
    {
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitsDiceActivation>().Boosted(false);
        }
    }
}
