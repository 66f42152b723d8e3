/*
 * Second action cast on the single unit the die was dropped on, with the modified second value and
 * the given source.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_ChooseTarget", fileName = "DiceSecondActionLogic_ChooseTarget")]
    public class DiceSecondActionLogic_ChooseTarget : DiceSecondActionLogic
    {
        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            actionFace.SecondBattleAction.CastTargetAmount(target, actionFace.SecondModifiedActionValue, source);
        }
    }
}
