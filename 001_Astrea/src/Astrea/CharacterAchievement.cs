/*
 * Holds the champion, hero and mastery achievement definitions for a character and exposes them
 * through getters. It also declares virtual hooks for unit purification, enemy purification, the
 * start of the end-of-battle state and acquiring a new companion. In this base class every hook is
 * empty, so nothing happens on those events unless a subclass overrides them.
 */
using Febucci.UI;
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "CharacterAchievement", menuName = "Data/Characters/CharacterAchievement")]
    public class CharacterAchievement : ScriptableObject {

        [Header("Achivements")]
        [SerializeField]
        private AchievementData championAchievementData;
        public AchievementData ChampionAchievementData => championAchievementData;
        [SerializeField]
        private AchievementData heroAchievementData;
        public AchievementData HeroAchievementData => heroAchievementData;
        [SerializeField]
        private AchievementData masteryAchievementData;
        public AchievementData MasteryAchievementData => masteryAchievementData;


        public virtual void OnUnitPurified(int purifyAmount, GameObject source) {}
        public virtual void OnEnemyPurified(int purifyAmount, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, GameObject source) {}
        public virtual void OnStartEndOfBattleState() {}
        public virtual void NewCompanionAcquired(CompanionData companionData) {}
    }
}
