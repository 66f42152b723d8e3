/*
 * Achievement triggered by a corrupted animal's defeat. The check is delayed by the battle
 * handler's corruption update frames plus two, so the defeat state is read after corruption has
 * been applied. It unlocks only if the animal is defeated by then and the source is that animal's
 * own game object.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SadisticPlanAchievementData", menuName = "Data/Achievements/SadisticPlanAchievementData")]
    public class SadisticPlanAchievementData : AchievementData
    {
        public void SadisticPlanUnlock(CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, GameObject source)
        {
            // Skips scheduling the delayed check if the achievement already counts as unlocked.
            if (IsUnlocked())
                return;

            // Make sure check happens only after the corruption being displayed
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2,
                () =>
                {
                    if (corruptedAnimalCorruptionStats.IsDefeated() && source == corruptedAnimalCorruptionStats.gameObject)
                        Unlock();
                }, false);
        }
    }
}
