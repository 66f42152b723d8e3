/*
 * Unlocks an achievement when the player purifies at least AchievementVariableAmount with a die
 * whose tier equals safeDiceTier, checked against the battle's LateCurrentActionInstance.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CriticalTwistAchievementData", menuName = "Data/Achievements/CriticalTwistAchievementData")]
    public class CriticalTwistAchievementData : AchievementData
    {
        [SerializeField] private DiceTier safeDiceTier;

        public void CriticalTwistUnlock(int purifyAmount, GameObject source)
        {
            // An achievement that is already unlocked returns before any battle state is queried.
            if (IsUnlocked() == true)
            {
                return;
            }

            // All four checks must pass; the type check guards the cast, so an action that is not
            // a dice instance never unlocks it.
            if ( ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) == true &&
                purifyAmount >= AchievementVariableAmount &&
                ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance &&
                (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance as DiceInstance).Dice.DiceTier == safeDiceTier)
            {
                Unlock(true);
            }
        }
    }
}
