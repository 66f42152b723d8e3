/*
 * Corrupted lightning that, after its first hit, triggers an all-enemies second action from the
 * dice being played.
 */
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "SharkRushAction",
        menuName = "Data/Battle/Battle Actions/Cellarius/Shark Rush Action")]
    public class SharkRushAction : CorruptedLightningAction
    {
        [Header("Action Specifics")]
        [SerializeField] private DiceSecondActionLogic_AllEnemies diceSecondActionLogic_AllEnemies;
        private DiceInstance diceInstance;
        /// <summary>
        /// Remembers the current action instance when it is a dice instance. It then casts with
        /// CANTBEINCREASEDCORRUPTION so no hit is frenzy-doubled, with amount as the hit count.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance is DiceInstance)
            {
                diceInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;
            }

            CastTargetAmountWithCorruptionPurifyModifierEnum(target, amount, source, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION);
        }

        /// <summary>
        /// Runs the second action logic's OnDrop with the stored dice's action face, once, after
        /// the first corruption hit.
        /// </summary>
        public override void SingleTargetCastAfterFirstCorruption(GameObject source)
        {
            if (diceInstance != null)
            {
                diceSecondActionLogic_AllEnemies.OnDrop(diceInstance.ActionFace, null, source);
            }
        }
    }
}
