/*
 * After the state switch, hands every active companion to the action state's actions as targets.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/All Companions Dice", fileName = "DiceActionLogic_AllCompanions")]
    public class DiceActionLogic_AllCompanions : DiceActionLogic
    {
        [Header("Enemies")]
        [SerializeField] private CurrentCompanions currentCompanions = default;

        public override void ActionGrabbed()
        {
            // Targets go to whatever action array the state currently holds, so the state switch
            // comes first.
            base.ActionGrabbed();
            actionGameState.SetTargetOnActions(currentCompanions.ActiveCompanions);
        }
    }
}
