/*
 * Meets the end-turn condition when purify is dealt to a target on the side chosen by
 * playerPurifyOmenType, which is either the enemy or the player. Meeting it marks the omen used
 * through the inherited ActivateOmen, cancelling the end-of-turn battle action.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnConditionPurifyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/EndTurnConditionPurifyOmenData")]
    public class EndTurnConditionPurifyOmenData : EndTurnConditionOmenData
    {
        [SerializeField] private PlayerPurifyOmenType playerPurifyOmenType;
        /// <summary>
        /// Kept so that OmenRemoved unregisters the same delegate that InitializeCondition added.
        /// </summary>
        System.Action<GameObject> omenAction;

        public override void InitializeCondition()
        {
            omenAction = (GameObject target) => {
                // A playerPurifyOmenType other than ENEMY or PLAYER matches neither branch, so the
                // condition is never met.
                if (playerPurifyOmenType == PlayerPurifyOmenType.ENEMY)
                {
                    // The purify target is passed to the source-side checks, so the side being
                    // tested is the side that received the purify.
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(target))
                    {
                        ActivateOmen();
                    }
                }
                else if (playerPurifyOmenType == PlayerPurifyOmenType.PLAYER)
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(target))
                    {
                        ActivateOmen();
                    }
                }
            };
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyWithTargetOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyWithTargetOmenActions.Remove(omenAction);
            base.OmenRemoved();
        }
    }
}
