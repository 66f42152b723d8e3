/*
 * Scriptable battle action that scraps a companion exactly as CompanionScrappingAction does,
 * castable only while at least one companion is active.
 */
using UnityEngine;

namespace Astrea.BattleActions
{

    [CreateAssetMenu(fileName = "CleverScrappingAction", menuName = "Data/Battle/Battle Actions/Hevelius/CleverScrapping Action")]

    public class CleverScrappingAction : CompanionScrappingAction
    {
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return IsAnyCompanionAlive();
        }
    }
}
