/*
 * Second-action logic whose drop does nothing, so a face using it never casts its second action.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_NoCast", fileName = "DiceSecondActionLogic_NoCast")]
    public class DiceSecondActionLogic_NoCast : DiceSecondActionLogic
    {
        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
        }
    }
}
