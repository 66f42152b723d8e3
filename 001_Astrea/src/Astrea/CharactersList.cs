/*
 * Holds the roster of Character assets and offers a name lookup plus bulk queries and updates over
 * each character's CharacterProgression and hero achievement. Every bulk method walks the whole
 * array and skips any character whose CharacterEnum tests true, so those entries never affect a
 * result and are never written. The All and No checks return true on an empty or fully skipped
 * roster, while the AtLeastOne check returns false. Writes go straight into each character's
 * progression asset.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharactersList", menuName = "Data/Characters/Characters List")]
    public class CharactersList : ScriptableObject
    {
        [Header("Characters")] public Character[] charactersList;

        /// <summary>
        /// Compares against the asset's object name with an exact, case-sensitive match, returning
        /// the first match or null when none matches.
        /// </summary>
        public Character GetCharacter(string characterName)
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].name == characterName)
                {
                    return charactersList[i];
                }
            }

            return null;
        }

        public void LockAllCharacters()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                charactersList[i].CharacterProgression.CharacterUnlocked = false;
            }
        }

        public void ToggleAllCharactersAstreaHeartReached(bool value)
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                charactersList[i].CharacterProgression.AstreaHeartReached = value;
            }
        }

        public bool AllCharactersReachedAstreaHeart()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                if (!charactersList[i].CharacterProgression.AstreaHeartReached) return false;
            }

            return true;
        }

        public bool AtLeastOneCharactersReachedAstreaHeart()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                if (charactersList[i].CharacterProgression.AstreaHeartReached) return true;
            }

            return false;
        }

        /// <summary>
        /// Also skips the two given characters; passing the same character for both just skips one
        /// entry. Returns false at the first remaining counted character that has not reached the
        /// heart.
        /// </summary>
        public bool AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart(Character orionCharacter, Character currentCharacter)
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                var character = charactersList[i];
                if (character.CharacterEnum) continue;
                if (character == orionCharacter) continue;
                if (character == currentCharacter) continue;
                if (!character.CharacterProgression.AstreaHeartReached) return false;
            }

            return true;
        }

        public bool AllCharactersButOrionReachedAstreaHeart(Character orionCharacter)
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                // Same effect as skipping orionCharacter first: Orion's own flag can never make
                // the result false.
                if (!charactersList[i].CharacterProgression.AstreaHeartReached && charactersList[i] != orionCharacter) return false;
            }

            return true;
        }

        public bool NoCharactersReachedAstreaHeart()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                if (charactersList[i].CharacterProgression.AstreaHeartReached) return false;
            }

            return true;
        }

        public bool AllCharactersOnMaxLevel()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                // One counted character whose reported level is below 6 makes the result false.
                if (charactersList[i].GetCharacterLevel() < 6) return false;
            }

            return true;
        }

        public bool AllCharactersDefeatedAstrea()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                // Uses the hero achievement's unlock state rather than any progression field.
                if (!charactersList[i].CharacterAchievement.HeroAchievementData.IsUnlocked()) return false;
            }

            return true;
        }

        /// <summary>
        /// currentCharacter is skipped, so its own flag never affects the result.
        /// </summary>
        public bool AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime(Character currentCharacter)
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                if (charactersList[i] == currentCharacter) continue;
                if (!charactersList[i].CharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime) return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the same value to the current and the unlocked Astrea level, so afterwards the
        /// two are equal for each counted character.
        /// </summary>
        public void SetAllCharactersCurrentAndUnlockedAstreaLevel(int level)
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                charactersList[i].CharacterProgression.CurrentAstreaLevel = level;
                charactersList[i].CharacterProgression.UnlockedAstreaLevel = level;
            }
        }

        /// <summary>
        /// Raises only the unlocked levels and leaves current levels as they were; each call adds
        /// exactly one.
        /// </summary>
        public void IncreaseAllCharactersUnlockedAnomalyLevelAndAstreaLevel()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                charactersList[i].CharacterProgression.UnlockedAnomalyLevel++;
                charactersList[i].CharacterProgression.UnlockedAstreaLevel++;
            }
        }

        /// <summary>
        /// Clears only CharacterXP, leaving unlock flags and difficulty levels as they are.
        /// </summary>
        public void ResetToZeroAllCharacterXP()
        {
            for (var i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterEnum) continue;
                charactersList[i].CharacterProgression.CharacterXP = 0;
            }
        }
    }
}
