/*
 * Holds a one-shot flag. The flag is set when the effect is initialized during a player-owned
 * action and cleared the first time it is checked.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstralReboundEffect", menuName = "Data/Battle/Effects/Player/AstralRebound Effect")]
    public class AstralReboundEffect : Effect
    {
        [NonSerialized]
        private bool astralReboundJustApplied = false;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Initialization during an action owned by anyone else leaves the flag as it was.
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                astralReboundJustApplied = true;
            }
        }

        /// <summary>
        /// Reads and consumes the flag: true is returned once, and later calls return false until
        /// another player-owned Initialize.
        /// </summary>
        public bool CheckAstralReboundJustApplied()
        {
            if (astralReboundJustApplied)
            {
                astralReboundJustApplied = false;
                return true;
            }

            return false;
        }
    }
}
