/*
 * Aims an action at the player object held in a GameObjectReference variable asset, read through
 * its value field at activation. DirectPurify purifies the player's CorruptionStats with only the
 * value and source. DirectCorrupt corrupts it with the modifier. Any other enum value casts the
 * battle action's amount at the player.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToPlayerOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToPlayer Omen Logic")]
    public class BattleActionToPlayerOmenLogic : OmenLogic
    {
        #region Animation
        [Header("Player Game Object Reference")]
        [SerializeField] private GameObjectReference playerGameObjectReference;
        #endregion

        #region Other
        [SerializeField] private DirectPurifyCorruptEnum directPurifyCorruptEnum;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                playerGameObjectReference.value.GetComponent<CorruptionStats>().Purify(actionValue, source);
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                // Writes the incoming modifier to the Unity console before the corrupt call.
                Debug.Log(corruptionPurifyModifierEnum);
                playerGameObjectReference.value.GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum);
            }
            else
            {
                // The value field is read at call time, so it must point at the player object of
                // the current battle, or GetComponent and the cast have no object to act on.
                battleAction.CastTargetAmount(playerGameObjectReference.value, actionValue, source);
            }
        }
        #endregion
    }
}
