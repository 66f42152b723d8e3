/*
 * Second action cast as an area effect over every unit the active-units asset returns; the
 * dropped-on target is ignored.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_AllTargets", fileName = "DiceSecondActionLogic_AllTargets")]
    public class DiceSecondActionLogic_AllTargets : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits = default;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            // Always casts the modified second value, fetching the unit list fresh on each drop.
            actionFace.SecondBattleAction.AreaCastTargetAmount(currentActiveUnits.GetCurrentActiveUnits(), actionFace.SecondModifiedActionValue, source);
        }
    }
}
