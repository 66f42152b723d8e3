/*
 * Second action cast without any target, with or without an amount.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_NoTarget", fileName = "DiceSecondActionLogic_NoTarget")]
    public class DiceSecondActionLogic_NoTarget : DiceSecondActionLogic
    {
        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            // NO_VALUE selects the plain cast. Otherwise the modified second value is passed as
            // the amount.
            if (actionFace.SecondActionValue == EffectsValues.NO_VALUE)
                actionFace.SecondBattleAction.Cast(source);
            else
                actionFace.SecondBattleAction.CastAmount(actionFace.SecondModifiedActionValue, source);
        }
    }
}
