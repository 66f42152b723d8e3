/*
 * Asset holding the XP each level costs and turning a character's total XP into a level and the XP
 * earned inside that level. Entry levelXP[i] is the XP that level i costs, so every lookup walks
 * the array and subtracts entries in order.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharacterLevelTable", menuName = "Data/CharacterLevelTable")]
    public class CharacterLevelTable : ScriptableObject
    {
        [Header("XPs")]
        [SerializeField] private int[] levelXP;

        [Header("Assets")]
        [SerializeField] private SaveSystem saveSystem;

        public int[] LevelXP { get { return levelXP; } }
        public int GetCharacterCurrentLevelXP(int characterLevel, int characterXP)
        {
            if (characterLevel < levelXP.Length)
            {
                for (int i = 0; i < characterLevel; i++)
                {
                    characterXP -= levelXP[i];
                }
                return characterXP;
            }
            else
            {
                return -1;
            }
        }
        public int GetCharacterNextLevelXP(int characterLevel)
        {
            if (characterLevel < levelXP.Length)
            {
                return levelXP[characterLevel];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Subtracts entries from the total until one is larger than what is left. For example,
        /// with {100, 200} and 250 XP, 250 becomes 150, and 150 &lt; 200 gives level 1. If the XP
        /// covers every entry, the loop ends and 6 is returned.
        /// </summary>
        public int GetCharacterLevel(Character character)
        {
            int xpLeft = character.CharacterProgression.CharacterXP;
            for (int i = 0; i < levelXP.Length; i++)
            {
                if (xpLeft < levelXP[i])
                {
                    return i;
                }
                else
                {
                    xpLeft -= levelXP[i];
                }

            }

            return 6;
        }

        public int GetXPSumAmount()
        {
            int sum = 0;
            for (int i = 0; i < levelXP.Length; i++)
            {
                sum += levelXP[i];
            }

            return sum;
        }
    }
}
