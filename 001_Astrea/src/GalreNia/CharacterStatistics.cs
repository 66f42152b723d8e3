/*
 * Holds one character's statistics set as an asset: an optional character with its level
 * statistic, and the list of statistics tied to it. EraseStatistics walks that list and deletes
 * each entry's stored data under the character's name.
 */
using NaughtyAttributes;
using UnityEngine;
using Newtonsoft.Json;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "Character", menuName = "Data/Statistics/Character Statistics")]
    public class CharacterStatistics : ScriptableObject
    {
        /// <summary>
        /// Also decides whether character and lvStatistic are shown in the inspector, through
        /// ShowIf.
        /// </summary>
        [SerializeField] private bool hasCharacter;
        [SerializeField, ShowIf(nameof(hasCharacter))] private Astrea.Character character;
        [SerializeField, ShowIf(nameof(hasCharacter))] private StatisticsData lvStatistic;
        [SerializeField] private StatisticsData[] allStatistics;
        [SerializeField] private bool orion;

        public bool HasCharacter => hasCharacter;
        public bool Orion => orion;

        /// <summary>
        /// E assa fun√ß√£o serve pra qqquando eu precisar deletar as estaticas do personagem.
        /// </summary>
        public void EraseStatistics()
        {
            // Stays empty when hasCharacter is false, so every statistic is then deleted under the
            // empty name rather than a character's.
            string characterName = "";

            if(hasCharacter != false)
            {
                characterName = character.CharacterName;
            }

            for(int i = 0; i < allStatistics.Length; i++)
            {
                allStatistics[i].DeleteStatisticsData(characterName);
            }
        }

        public Astrea.Character GetCharacter()
        {
            return character;
        }

        public StatisticsData GetLvStatistics()
        {
            return lvStatistic;
        }

        public StatisticsData[] GetAllStatistics()
        {
            return allStatistics;
        }
    }
}
