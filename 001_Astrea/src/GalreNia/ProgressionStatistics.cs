/*
 * Reports a progression percentage with two decimals, read live from either a character's
 * progression or the player's progression data, as chosen by enableCharacterProgression. Nothing
 * is stored, so serialize, deserialize and clear do nothing.
 */
using Astrea;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "ProgressionStatistics", menuName = "Data/Statistics/StatisticsData/ProgressionStatistics")]
    public class ProgressionStatistics : StatisticsData
    {
        [SerializeField] private bool enableCharacterProgression;

        /// <summary>
        /// Only one of these two fields is shown in the inspector at a time, and only the shown one
        /// is read by GetValue.
        /// </summary>
        [SerializeField, HideIf(nameof(enableCharacterProgression))] private PlayerProgressionData playerProgressionData;

        [SerializeField, ShowIf(nameof(enableCharacterProgression))] private CharacterProgression characterProgression;

        public override string GetValue()
        {
            string percentageSign = "%";

            // Some languages put a space before the sign, giving 45.50 % instead of 45.50%.
            if(LanguagesIndexes.IsLanguageWithSpaceBeforePercentage())
            {
                percentageSign = " " + percentageSign;
            }

            if(enableCharacterProgression)
            {
                return characterProgression.CharacterProgressionPercentage.ToString("F2") + percentageSign;
            }
            else
            {
                return playerProgressionData.PlayerProgressionPercentage.ToString("F2") + percentageSign;
            }
        }


        //Nao seria necessario pq o que tem aqui é so para dar o valor, e ele nao deve ser salvo nunca...
        protected override void SerializeValue()
        {
        }

        protected override void DeserializeValue()
        {
        }

        public override void Clear()
        {
        }
    }
}
