using System;
using System.Collections.Generic;
using Astrea.RunModifiers;
using UnityEngine;

namespace Astrea.DailyRun
{
    /// <summary>
    /// Builds the daily run: the day's seed sets, in order, the character, the modifiers, the dice
    /// pool and the virtues, so every setup on the same day gives the same run.
    /// </summary>
    [CreateAssetMenu(fileName = "DailyRunHandler", menuName = "Data/Handlers/DailyRunHandler", order = 0)]
    public class DailyRunHandler : ScriptableObject
    {
        [Header("Handlers")]
        [SerializeField] private RunModifiersHandler runModifiersHandler;
        [SerializeField] private RandomVirtuesPool randomVirtuesPool;

        [Header("Assets")]
        [SerializeField] private GameController gameController;
        [SerializeField] private PlayerRunStats playerRunStats;
        [SerializeField] private PlayerRunData playerRunData;
        [SerializeField] private CharactersList charactersList;
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;

        [Header("Random Dice")]
        [SerializeField] private DiceTier[] randomDiceTiers;
        [SerializeField, Range(0, 100)] private int characterDicePercentage = 50;

        [NonSerialized] private List<RunModifier> dailyRunRunModifiers = new List<RunModifier>();
        [NonSerialized] private DateTime startingDateTime;
        [NonSerialized] private int dailySeed;

        public RunModifiersHandler RunModifiersHandler => runModifiersHandler;
        public List<RunModifier> DailyRunRunModifiers => dailyRunRunModifiers;
        public DateTime StartingDateTime => startingDateTime;

        /// <summary>
        /// The day runs on UTC, so every player shares it; the seed is the date as yyyymmdd, e.g.
        /// 20250307. The debug option rolls a random seed instead.
        /// </summary>
        public void SetupDailyRun(bool randomizeSeedDebug)
        {
            startingDateTime = DateTime.UtcNow.Date;
            dailySeed = randomizeSeedDebug
                ? RandomUtilities.RandomInt(99999999)
                : startingDateTime.Year * 10000 + startingDateTime.Month * 100 + startingDateTime.Day;

            gameController.SetIsDailyRun(true);
            playerRunStats.RunSeedIntReference.SetValue(dailySeed);
            RandomUtilities.SetUnityEngineRandomInitStateSeed(dailySeed);

            playerRunData.SetCurrentCharacter(GetRandomUnlockedCharacter());

            dailyRunRunModifiers = runModifiersHandler.GetRandomizedRunModifiers(true);
            SetActiveRunModifiers();

            dicesRewardsListsList.PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(true);
            dicePool.OnResetToStartRunState(true);
            randomVirtuesPool.SetupVirtues(dailyRunRunModifiers);
        }

        /// <summary>
        /// Loading an old run to score it replaces the seed and the active modifiers, so both are
        /// set again before the new run starts.
        /// </summary>
        public void StartDailyRunButtonPressed()
        {
            playerRunStats.RunSeedIntReference.SetValue(dailySeed);
            SetActiveRunModifiers();

            gameController.SetIsDailyRun(true);
            gameController.NewGame();
        }

        /// <summary>
        /// Time until the next UTC day, when a new daily run begins.
        /// </summary>
        public TimeSpan GetTimeLeft()
        {
            return startingDateTime.AddDays(1) - DateTime.UtcNow;
        }

        /// <summary>
        /// A null tier picks one of the random dice tiers. The die comes from the current
        /// character's pool with characterDicePercentage chance, else from the shared pool (and
        /// from the shared pool whenever the character's is empty).
        /// </summary>
        public Dice GetRandomDiceWithRandomChanceOfBeingCharacterDice(DiceTier diceTier)
        {
            if (diceTier == null)
            {
                diceTier = randomDiceTiers.PickRandom();
            }

            List<Dice> characterDice = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(diceTier).diceList;
            List<Dice> anyDice = dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(diceTier).diceList;

            if (characterDice.Count > 0 && (anyDice.Count == 0 || RandomUtilities.RandomChanceWithSeed(characterDicePercentage)))
            {
                return characterDice.PickRandom();
            }

            return anyDice.PickRandom();
        }

        public void AddRandomDiceToDicePool(int amount, DiceTier diceTier)
        {
            for (int i = 0; i < amount; i++)
            {
                dicePool.IncreaseDiceAmount(GetRandomDiceWithRandomChanceOfBeingCharacterDice(diceTier), 1, false, false, false, default, false);
            }

            dicePool.UpdateDicePoolText();
        }

        private void SetActiveRunModifiers()
        {
            runModifiersHandler.ActiveRunModifiers.Clear();
            runModifiersHandler.ActiveRunModifiers.AddRange(dailyRunRunModifiers);
        }

        /// <summary>
        /// Only unlocked, real characters take part; the "no character" entries are skipped.
        /// </summary>
        private Character GetRandomUnlockedCharacter()
        {
            List<Character> characters = new List<Character>();

            for (int i = 0; i < charactersList.charactersList.Length; i++)
            {
                Character character = charactersList.charactersList[i];

                if (character.CharacterEnum == false && character.CharacterProgression.CharacterUnlocked)
                {
                    characters.Add(character);
                }
            }

            return characters.PickRandom();
        }
    }
}
