/*
 * Grants diceAmount random unlocked dice straight to the inventory, with no choice screen.
 * GetReward seeds Random from the map tracker. It builds the pool from the epic settings and
 * filters it with the name and chapter rules of the DiceReward asset found through
 * AssetsReference. It then draws, marks the draws discovered and applies omen and run-modifier
 * changes. Finally it plays the gain animation into playerAllDice.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using Astrea.RunModifiers;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomDiceReward", menuName = "Data/Rewards/RandomDiceReward", order = 0)]
    public class RandomDiceReward : Reward
    {
        [Header("Dice Rewards")]
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private PlayerDiceInventoryData diceBag;
        [SerializeField] private PlayerDiceInventoryData playerAllDice;
        [SerializeField] private int diceAmount;

        [Header("Epic Dice")]
        [SerializeField] private bool noEpicDice;
        [SerializeField] private bool onlyEpicDice;
        /// <summary>
        /// The tier field is shown in the inspector only when one of the epic flags is set.
        /// </summary>
        [SerializeField] [ShowIf(nameof(epic))] private DiceTier epicTier;

        [Header("Gain Dice Animation")]
        [SerializeField] private GainDiceAnimation gainDiceAnimation;

        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;

        private bool epic
        {
            get
            {
                return noEpicDice || onlyEpicDice;
            }
        }

        /// <summary>
        /// The new amount is written to the asset field, so it also stays in effect for later
        /// GetReward calls.
        /// </summary>
        public void GetRewardAmount(int amount)
        {
            diceAmount = amount;
            GetReward();
        }
        public override void GetReward()
        {
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            List<Dice> allUnlockedDice = new List<Dice>();
            List<Dice> anyCharacterDiceDiceList = new List<Dice>();
            List<Dice> currentCharacterDiceList = new List<Dice>();
            // noEpicDice wins when both flags are set: it excludes epicTier, while onlyEpicDice
            // keeps only that tier.
            if (noEpicDice)
            {
                anyCharacterDiceDiceList = dicesRewardsListsList.GetAllUnlockedDiceButTierAnyCharacter(epicTier).Duplicate();
                currentCharacterDiceList = dicesRewardsListsList.GetAllUnlockedDiceButTierCurrentCharacter(epicTier).Duplicate();
            }
            else if (onlyEpicDice)
            {
                anyCharacterDiceDiceList = dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(epicTier).diceList.Duplicate();
                currentCharacterDiceList = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(epicTier).diceList.Duplicate();
            }
            else
            {
                anyCharacterDiceDiceList = dicesRewardsListsList.GetAllUnlockedDiceAnyCharacter().Duplicate();
                currentCharacterDiceList = dicesRewardsListsList.GetAllUnlockedDiceCurrentCharacter().Duplicate();
            }
            allUnlockedDice.AddRange(currentCharacterDiceList);
            allUnlockedDice.AddRange(anyCharacterDiceDiceList);
            // The shared filter from DiceReward, so these grants follow the same character,
            // blessing and chapter removals as offered dice.
            ReferenceSingleton<AssetsReference>.Instance.DiceReward.RemoveCharactersAndChapterMutedDiceFromList(allUnlockedDice);
            List<Dice> diceList = new List<Dice>();
            for (int i = 0; i < diceAmount; i++)
            {
                // Makes exactly diceAmount picks from the combined pool.
                diceList.Add(allUnlockedDice.PickRandom(true));
            }

            // Marked discovered before modifiers run, so the recorded dice are the ones drawn, not
            // the modified ones.
            dicesRewardsListsList.DiceDiscovered(diceList, false);

            diceList = ReferenceSingleton<MiscOmensHandler>.Instance.GetModifiedDiceOmenActions(diceList);
            diceList = ReferenceSingleton<RunModifiersManager>.Instance.GetModifiedDiceRunModifier(diceList);
            // Dice go to playerAllDice and counts are increased before the animation, spawned at
            // Vector3.zero.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(gainDiceAnimation.GetRewards(diceList, 
                playerAllDice, null, null, false, false));
        }
    }
}
