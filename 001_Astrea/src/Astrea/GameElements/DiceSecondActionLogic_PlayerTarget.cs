/*
 * Second action always cast on the player object held by a shared reference, whatever unit the die
 * was dropped on.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Dice Second Action Logic/DiceSecondActionLogic_PlayerTarget", fileName = "DiceSecondActionLogic_PlayerTarget")]
    public class DiceSecondActionLogic_PlayerTarget : DiceSecondActionLogic
    {
        [Header("Player Game Object Reference")]
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference = default;

        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            // The reference's value is read on each drop, so it follows whatever object is
            // assigned to it at that moment.
            actionFace.SecondBattleAction.CastTargetAmount(playerGameObjectReference.value, actionFace.SecondModifiedActionValue, source);
        }
    }
}
