/*
 * Achievement that counts afflicted units: corrupted animals, the player and companions that each
 * hold at least AchievementSecondVariableAmount of affliction. It unlocks once that count reaches
 * AchievementVariableAmount.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ThisisFineAchievementData", menuName = "Data/Achievements/ThisisFineAchievementData")]
    public class ThisisFineAchievementData : AchievementData
    {
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;

        protected override bool UnlockCustomRequirementCheck()
        {
            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            // The per-unit threshold is the second variable amount; the first is the number of
            // units required.
            int condition = AchievementSecondVariableAmount;

            int count = 0;

            count += currentCorruptedAnimals.GetEnemiesWithAtLeastXAfflictionAmount(condition);

            // The player adds at most one to the count.
            if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() >= condition)
                count += 1;

            count += currentCompanions.GetCompanionsWithAtLeastXAfflictionAmount(condition);

            // For example, with a threshold of 3 and a required count of 4, two animals, the
            // player and one companion each at 3 or more affliction give 4, which passes.
            if (count >= AchievementVariableAmount)
                return true;

            return false;
        }
    }
}
