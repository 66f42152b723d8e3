/*
 * Decides whether an achievement's name, description and icon are masked in the achievements
 * screen; the base handler never hides. Each subclass ties visibility to a separate condition:
 * another achievement being unlocked, all characters reaching Astrea's heart, at least one
 * reaching it, or a given character being unlocked. The result is read on demand through
 * AchievementData.IsHidden, so it follows progress as it changes.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Has no CreateAssetMenu entry, so only subclasses are made as assets from the menu.
    /// </summary>
    public class AchievementDataHiddenHandler : ScriptableObject
    {
        public virtual bool IsHidden() => false;
    }

    [CreateAssetMenu(fileName = "AchievementUnlockedAchievementDataHiddenHandler", menuName = "Data/Achievements/AchievementUnlockedAchievementDataHiddenHandler")]
    public class AchievementUnlockedAchievementDataHiddenHandler : AchievementDataHiddenHandler
    {
        [SerializeField] protected AchievementData achievementData;

        /// <summary>
        /// Hidden until the referenced achievement, or one of its alternatives, is unlocked.
        /// </summary>
        public override bool IsHidden() => !achievementData.IsUnlocked();
    }

    [CreateAssetMenu(fileName = "AllCharactersReachedAstreaHeartAchievementDataHiddenHandler", menuName = "Data/Achievements/AllCharactersReachedAstreaHeartAchievementDataHiddenHandler")]
    public class AllCharactersReachedAstreaHeartAchievementDataHiddenHandler : AchievementDataHiddenHandler
    {
        [SerializeField] protected PlayerProgressionData playerProgressionData;

        /// <summary>
        /// Stays hidden until the progression data reports every character has reached Astrea's
        /// heart.
        /// </summary>
        public override bool IsHidden() => !playerProgressionData.AllCharactersReachedAstreaHeart();
    }

    [CreateAssetMenu(fileName = "AtLeastOneCharactersReachedAstreaHeartAchievementDataHiddenHandler", menuName = "Data/Achievements/AtLeastOneCharactersReachedAstreaHeartAchievementDataHiddenHandler")]
    public class AtLeastOneCharactersReachedAstreaHeartAchievementDataHiddenHandler : AchievementDataHiddenHandler
    {
        [SerializeField] protected PlayerProgressionData playerProgressionData;

        /// <summary>
        /// Revealed as soon as any character has reached Astrea's heart.
        /// </summary>
        public override bool IsHidden() => !playerProgressionData.AtLeastOneCharactersReachedAstreaHeart();
    }

    [CreateAssetMenu(fileName = "CharacterUnlockedAchievementDataHiddenHandler", menuName = "Data/Achievements/CharacterUnlockedAchievementDataHiddenHandler")]
    public class CharacterUnlockedAchievementDataHiddenHandler : AchievementDataHiddenHandler
    {
        [SerializeField] protected Character character;

        /// <summary>
        /// Hidden while the referenced character's progression marks it as locked.
        /// </summary>
        public override bool IsHidden() => !character.CharacterProgression.CharacterUnlocked;
    }
}
