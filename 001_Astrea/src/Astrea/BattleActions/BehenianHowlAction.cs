/*
 * Computes the sands-of-time gain as the current soul heat counter times the action value, so
 * casting is allowed only when that product is positive.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BehenianHowlAction", menuName = "Data/Battle/Battle Actions/Sothis/BehenianHowl Action")]
    public class BehenianHowlAction : GainSandsOfTimeBasedAction
    {
        [Header("Soul Heat")]
        [SerializeField] protected SoulHeat soulHeat;

        /// <summary>
        /// With a counter of 3 and an action value of 2 the gain is 6. A zero counter or a zero
        /// value blocks the cast.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return GetSandsOfTimeAmount(actionValue) > 0;
        }

        public override int GetSandsOfTimeAmount(int amount = 0)
        {
            return soulHeat.SoulHeatCounter * amount;
        }
    }
}
