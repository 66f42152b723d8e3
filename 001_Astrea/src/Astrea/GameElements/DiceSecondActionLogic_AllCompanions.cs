/*
 * Second action that hits every active companion as an area cast, ignoring the dropped-on target.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_AllCompanions", fileName = "DiceSecondActionLogic_AllCompanions")]
    public class DiceSecondActionLogic_AllCompanions : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions = default;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            // With no active companions, nothing is cast in either branch.
            if (currentCompanions.ActiveCompanions.Count == 0) return;

            // NO_VALUE marks a second action without an amount, so the plain area cast is used.
            // Any other value casts the modified amount instead.
            if (actionFace.SecondActionValue == EffectsValues.NO_VALUE)
            {
                actionFace.SecondBattleAction.AreaCastTarget(currentCompanions.ActiveCompanions, source);
                return;
            }

            actionFace.SecondBattleAction.AreaCastTargetAmount(currentCompanions.ActiveCompanions, actionFace.SecondModifiedActionValue, source);
        }
    }
}
