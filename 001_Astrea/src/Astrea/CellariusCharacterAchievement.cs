/*
 * Watches enemy purifications and unlocks boundlessasOceanAchievementData from them.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CellariusCharacterAchievement", menuName = "Data/Characters/CellariusCharacterAchievement")]
    public class CellariusCharacterAchievement : CharacterAchievement
    {
        [SerializeField] private AchievementData boundlessasOceanAchievementData;

        public override void OnEnemyPurified(int purifyAmount, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, GameObject source)
        {
            // Only a purify amount equal to EffectsValues.NO_VALUE unlocks; every other amount is
            // ignored, and so are the stats and the source.
            if (purifyAmount == EffectsValues.NO_VALUE)
            {
                boundlessasOceanAchievementData.Unlock(true);
            }
        }
    }
}
