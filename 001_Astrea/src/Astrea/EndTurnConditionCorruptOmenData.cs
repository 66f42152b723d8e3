/*
 * Meets the end-turn condition when the player corrupts a target that is also the player. Meeting
 * it calls the inherited ActivateOmen, which marks the omen used and disables it, so the
 * end-of-turn helper skips the battle action.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnConditionCorruptOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/EndTurnConditionCorruptOmenData")]
    public class EndTurnConditionCorruptOmenData : EndTurnConditionOmenData
    {
        /// <summary>
        /// Kept so that OmenRemoved unregisters the same delegate that InitializeCondition added.
        /// </summary>
        private System.Action<GameObject, GameObject, int> omenAction;

        public override void InitializeCondition()
        {
            omenAction = (target, source, amount) =>
            {
                // Both checks must pass; corruption from an enemy source, or aimed at an enemy, is
                // ignored.
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.IsTargetPlayer(target))
                    {
                        ActivateOmen();
                    }
                }
            };
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptOmenActions.Remove(omenAction);
            base.OmenRemoved();
        }
    }
}
