/*
 * A DefaultEffectAction whose integer castability check is the star requirement's; the companion
 * check, on the other overload, is unchanged.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "StarRequirementEffectAction", menuName = "Data/Battle/Battle Actions/Orion/StarRequirementEffect Action")]
    public class StarRequirementEffectAction : DefaultEffectAction
    {
        [Header("Star Requirement")]
        [SerializeField] private StarRequirementAction starRequirementAction;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return starRequirementAction.CheckConditionToBeCasted(actionValue);
        }
    }
}
