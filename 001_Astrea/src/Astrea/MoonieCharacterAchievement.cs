/*
 * Ties two achievements to this character's hooks. Each purified enemy's corruption stats and
 * source go to the sadistic-plan data to judge, and the start of the end-of-battle state unlocks
 * the plague-doctor achievement outright.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MoonieCharacterAchievement", menuName = "Data/Characters/MoonieCharacterAchievement")]
    public class MoonieCharacterAchievement : CharacterAchievement
    {
        [SerializeField] private PlagueDoctorAchievementData plagueDoctorAchievementData;
        [SerializeField] private SadisticPlanAchievementData sadisticPlanAchievementData;

        public override void OnEnemyPurified(int purifyAmount, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, GameObject source)
        {
            sadisticPlanAchievementData.SadisticPlanUnlock(corruptedAnimalCorruptionStats, source);
        }

        public override void OnStartEndOfBattleState()
        {
            plagueDoctorAchievementData.Unlock(true);
        }
    }
}
