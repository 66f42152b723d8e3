/*
 * Unlocks the reflexive-mind achievement whenever the end-of-battle state starts, and checks no
 * further condition here.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OrionCharacterAchievement", menuName = "Data/Characters/OrionCharacterAchievement")]
    public class OrionCharacterAchievement : CharacterAchievement
    {
        [SerializeField] private ReflexiveMindAchievementData reflexiveMindAchievementData;

        public override void OnStartEndOfBattleState()
        {
            reflexiveMindAchievementData.Unlock(true);
        }
    }
}
