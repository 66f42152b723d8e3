/*
 * Resolves a die's second action when it is dropped: it casts SecondBattleAction on a random
 * corrupted animal, passing the face's SecondModifiedActionValue and the source.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "DiceSecondActionLogic_RandomEnemyTarget", menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_RandomEnemyTarget")]
    public class DiceSecondActionLogic_RandomEnemyTarget : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            GameObject firstTarget = null;

            // The target argument handed to OnDrop is not used, and the cast target always comes
            // from the active corrupted animals list.
            firstTarget = currentCorruptedAnimals.activeCorruptedAnimals.PickRandom(true);

            actionFace.SecondBattleAction.CastTargetAmount(firstTarget, actionFace.SecondModifiedActionValue, source);
        }
    }
}
