/*
 * Aims an enemy's battle action at the player object held in a shared GameObjectReference. It uses
 * the amount variant unless the amount is NO_VALUE.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_PlayerTarget", menuName = "Data/Battle/Logics/Enemy Action/Player Target")]
    public class EnemyActionLogic_PlayerTarget : EnemyActionLogic
    {
        /// <summary>
        /// The player object is read from value at cast time, so it must be set before any enemy
        /// acts.
        /// </summary>
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObject;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.CastTarget(playerGameObject.value, source);
            }
            else
            {
                battleAction.CastTargetAmount(playerGameObject.value, actionAmount, source);
            }
        }
    }
}
