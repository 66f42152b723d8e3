/*
 * Allows casting only while the shared star ability reference holds starAbilityToUse. The action
 * value passed in plays no part in this check.
 */
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "StarRequirementAction", menuName = "Data/Battle/Battle Actions/Orion/StarRequirement Action")]
    public class StarRequirementAction : BattleAction
    {
        [Header("Star Ability")]
        [SerializeField] protected StarAbilityReference starAbilityReference;
        [SerializeField] protected StarAbility starAbilityToUse;

        public StarAbility StarAbilityToUse { get { return starAbilityToUse; } }

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return starAbilityReference.Value == starAbilityToUse;
        }
    }
}
