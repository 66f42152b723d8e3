/*
 * Extends the default effect action so that each single or area cast from the player raises soul
 * heat by one before the base effect is applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ReliefDefaultEffectAction", menuName = "Data/Battle/Battle Actions/Sothis/ReliefDefaultEffect Action")]
    public class ReliefDefaultEffectAction : DefaultEffectAction
    {
        [Header("Soul Heat")]
        [SerializeField] private SoulHeat soulHeat;

        /// <summary>
        /// An area cast raises soul heat once, not once per target.
        /// </summary>
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            CheckIncreaseSoulHeat(source);

            base.AreaCastTargetAmount(targets, amount, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source = null)
        {
            CheckIncreaseSoulHeat(source);

            base.CastTargetAmount(target, amount, source);
        }

        /// <summary>
        /// Only a player source counts. Companion and enemy sources leave soul heat unchanged.
        /// </summary>
        private void CheckIncreaseSoulHeat(GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                soulHeat.ModifySoulHeat(1);
            }
        }
    }
}
