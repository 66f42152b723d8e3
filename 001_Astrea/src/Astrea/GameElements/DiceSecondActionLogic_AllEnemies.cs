/*
 * Second action cast as an area effect over every active corrupted animal; the dropped-on target
 * is ignored.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_AllEnemies", fileName = "DiceSecondActionLogic_AllEnemies")]
    public class DiceSecondActionLogic_AllEnemies : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            // Always uses the amount overload with the modified second value, whatever the raw
            // second value is.
            actionFace.SecondBattleAction.AreaCastTargetAmount(currentCorruptedAnimals.activeCorruptedAnimals, actionFace.SecondModifiedActionValue, source);
        }
    }
}
