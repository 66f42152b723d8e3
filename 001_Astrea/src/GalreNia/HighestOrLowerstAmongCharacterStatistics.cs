using Astrea;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Shows, without storing anything, the value of another statistic for the character who has
    /// the highest or lowest of it.
    /// </summary>
    [CreateAssetMenu(fileName = "HighestOrLowerstAmongCharacterStatistics", menuName = "Data/Statistics/StatisticsData/HighestOrLowerstAmongCharacterStatistics")]
    public class HighestOrLowerstAmongCharacterStatistics : StatisticsData
    {
        [Header("Highest Or Lowerst Among Character Statistics")]
        [SerializeField] private bool getTheHighest;
        [SerializeField] private StatisticsData statisticsDataToGetTheHighestOrLowest;
        [SerializeField] private CharactersList charactersList;

        public override string GetValue()
        {
            //Vou fazer uam lógica aqui para pegar o personagem com estatistica específico com maior ou com menor valor...
            if(IsHidden())
            {
                return ""; 
            }

            Character characterWithTheHighoestValue = null;
            // Searching for the highest starts from 0, so negative values never win and the
            // fallback applies.
            float valueToBeUsedInComparison = 0;
            float auxiliaryValue;

            //Direça que iria fazer um condicional aqui, se for pra pegar o maior então definir a pre valye como 0, se for o menor definir como 10000000000
            if(getTheHighest == false)
            {
                // Searching for the lowest starts very high so that any real value beats it.
                valueToBeUsedInComparison = 1e+10f;
            }

            //Pra mim percorrer esse character list:
            for(int i = 0; i < charactersList.charactersList.Length; i++)
            {
                Character character = charactersList.charactersList[i];

                //Garantindo de ele n√£o ser um personagem "NO_CHARACTER"
                if(character.CharacterEnum == false)
                {
                    // Each load overwrites the shared data of the watched statistic, so reading it
                    // right after the load gives this character's value.
                    statisticsDataToGetTheHighestOrLowest.LoadStatisticsData(character.CharacterName, false);

                    //Se for um CountStatistcis, cast it:
                    if(statisticsDataToGetTheHighestOrLowest is CountStatistics)
                    {
                        auxiliaryValue = (statisticsDataToGetTheHighestOrLowest as CountStatistics).data.value;

                        //Agora fazendo comparacoes:
                        if(getTheHighest == true)
                        {
                            // Using >= means that on a tie the later character in the list wins.
                            if(auxiliaryValue >= valueToBeUsedInComparison)
                            {
                                valueToBeUsedInComparison = auxiliaryValue;
                                characterWithTheHighoestValue = character;
                            }
                        }
                        else
                        {
                            //Ele precisa reportar qualquer outro personagem antes, ent√£o n√£o pode ser igual a 0...
                            if(auxiliaryValue != 0 && auxiliaryValue <= valueToBeUsedInComparison)
                            {
                                valueToBeUsedInComparison = auxiliaryValue;
                                characterWithTheHighoestValue = character;
                            }
                        }
                    }
                    else if(statisticsDataToGetTheHighestOrLowest is TimerStatistics)
                    {
                        auxiliaryValue = (statisticsDataToGetTheHighestOrLowest as TimerStatistics).data.value;

                        //Agora fazendo compara√ß√µes:
                        if(getTheHighest == true)
                        {
                            if(auxiliaryValue >= valueToBeUsedInComparison)
                            {
                                valueToBeUsedInComparison = auxiliaryValue;
                                characterWithTheHighoestValue = character;
                            }
                        }
                        else
                        {
                            //Ele precisa reportar qualquer outro personagem antes, ent√£o n√£o pode ser igual a 0...
                            if(auxiliaryValue != 0 && auxiliaryValue <= valueToBeUsedInComparison)
                            {
                                valueToBeUsedInComparison = auxiliaryValue;
                                characterWithTheHighoestValue = character;
                            }
                        }
                    }
                }
            }

            // When no character qualifies, for example when every value is zero while looking for
            // the lowest, the first listed character is shown.
            if(characterWithTheHighoestValue == null)
            {
                //Pegar o primeiro
                characterWithTheHighoestValue = charactersList.charactersList.First();
            }

            //Carregar o valor certo do personagem final...
            statisticsDataToGetTheHighestOrLowest.LoadStatisticsData(characterWithTheHighoestValue.CharacterName, false);

            //retornar o valor do personagem final...
            return statisticsDataToGetTheHighestOrLowest.GetValue();
        }

        /// <summary>
        /// Nothing is stored for this statistic, so serialization, deserialization and clearing are
        /// left empty.
        /// </summary>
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
