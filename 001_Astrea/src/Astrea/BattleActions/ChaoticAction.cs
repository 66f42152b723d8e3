/*
 * Picks one random die for a chaotic cast. In sentinel mode the pick comes from a copy of the
 * player's non-hex dice. Otherwise it builds a pool of dice unlocked for the current character and
 * for any character, optionally split by an epic roll. It then removes dice found in the
 * configured random list and muted dice, and picks from what remains. The epic roll uses either
 * the serialized starting percentage or one supplied by the caller.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChaoticAction", menuName = "Data/Battle/Battle Actions/Austra/Chaotic Action")]
    public class ChaoticAction : BattleAction
    {
        #region Dice
        [Header("Dice")]
        [SerializeField] private RandomDicesList randomDicesList;
        [SerializeField] protected DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private bool useFixedStartingEpicPercentage;
        [SerializeField, ShowIf("useFixedStartingEpicPercentage")] private int startingEpicPercentage;
        public int StartingEpicPercentage { get => startingEpicPercentage; }
        [SerializeField] private bool randomPlayerDieSentinelAction;
        public bool RandomPlayerDieSentinelAction { get => randomPlayerDieSentinelAction; }

        public Dice GetRandomDice(int startingEpicPercentageExternal = -1)
        {
            List<Dice> diceList = new List<Dice>();

            // The sentinel branch skips the exclusion and mute filtering below, so any of the
            // player's non-hex dice can be returned.
            if (randomPlayerDieSentinelAction)
            {
                diceList = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetAllNonHexDices().Duplicate();
            }
            else
            {
                // An epic roll happens when the fixed flag is set or the caller passes zero or
                // more. With the flag off and the default -1, tiers are ignored and every unlocked
                // die is a candidate.
                if (useFixedStartingEpicPercentage || startingEpicPercentageExternal >= 0)
                {
                    DiceTier diceTier = ReferenceSingleton<AssetsReference>.Instance.EpicDiceTier;

                    // On a successful roll the pool holds only epic-tier dice. On a failed roll it
                    // holds every unlocked die outside that tier.
                    if (CheckIfEpic(startingEpicPercentageExternal))
                    {
                        diceList = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(diceTier).diceList.Duplicate();
                        diceList.AddRange(dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(diceTier).diceList.Duplicate());
                    }
                    else
                    {
                        diceList = dicesRewardsListsList.GetAllUnlockedDiceButTierCurrentCharacter(diceTier).Duplicate();
                        diceList.AddRange(dicesRewardsListsList.GetAllUnlockedDiceButTierAnyCharacter(diceTier).Duplicate());
                    }
                }
                else
                {
                    diceList = dicesRewardsListsList.GetAllUnlockedDiceCurrentCharacter();
                    diceList.AddRange(dicesRewardsListsList.GetAllUnlockedDiceAnyCharacter());
                }

                // Drops any die that also appears in the random dice list, so the pick cannot be
                // one of those entries.
                diceList.RemoveAll((die) =>
                {
                    return randomDicesList.dice.Contains(die);
                });

                ReferenceSingleton<AssetsReference>.Instance.DiceReward.RemoveCharactersAndChapterMutedDiceFromList(diceList);
            }

            return diceList.PickRandom(false);
        }

        /// <summary>
        /// Zero or negative values fall back to the serialized percentage: 0 or -1 returns
        /// startingEpicPercentage, and 30 returns 30. An external 0 therefore enters the epic
        /// branch above but rolls with the serialized value.
        /// </summary>
        public int GetEpicChanceAmount(int startingEpicPercentageExternal)
        {
            if (startingEpicPercentageExternal <= 0)
            {
                return startingEpicPercentage;
            }
            
            return startingEpicPercentageExternal;
        }

        /// <summary>
        /// Returns the result of a single RandomChance roll against the percentage chosen above.
        /// </summary>
        private bool CheckIfEpic(int startingEpicPercentageExternal)
        {
            if (RandomUtilities.RandomChance(GetEpicChanceAmount(startingEpicPercentageExternal)))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
