/*
 * Resolves a die's second action on drop against a random unit from
 * CurrentActiveUnits.GetCurrentActiveUnits(), passing SecondModifiedActionValue and the source to
 * SecondBattleAction.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "DiceSecondActionLogic_RandomTarget", menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_RandomTarget")]
    public class DiceSecondActionLogic_RandomTarget : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            GameObject firstTarget = null;

            // The target passed into OnDrop plays no part here; this random pick replaces it.
            firstTarget = currentActiveUnits.GetCurrentActiveUnits().PickRandom(true);

            actionFace.SecondBattleAction.CastTargetAmount(firstTarget, actionFace.SecondModifiedActionValue, source);
        }
    }
}
