/*
 * Event action that grants a number of random dice. Each die is rolled as epic or non-epic against
 * a chance that DicesmithStatueIncreaseEpicChanceEventAction can raise while the event is open.
 * Initialize stores the button and resets the chance to its serialized start, so it must run
 * before IncreaseEpicChanceAmount, which redraws that button. ExecuteAction seeds Unity's random
 * from the map handler and builds an epic list and a non-epic list. It then rolls, passes the
 * picks through omen and run modifiers, and plays the gain animation into the all-dice pool.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicesmithStatueGainRandomDiceEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/DicesmithStatueGainRandomDiceEventAction", order = 0)]
    public class DicesmithStatueGainRandomDiceEventAction : EventAction
    {
        [Header("Mysterious Chest Gain Random Dice")]
        [SerializeField] private int randomDiceAmount = default;
        [SerializeField] private MapHandler mapHandler = default;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList = default;
        [SerializeField] private DiceTier epicTier = default;
        [SerializeField] private PlayerDiceInventoryData diceBag = default;
        [SerializeField] private PlayerDiceInventoryData allDicePool = default;
        [SerializeField] private ClearingReward emptyClearingReward = default;

        [SerializeField] private int startingGainEpicDiceChance = default;
        [Header("Gain Dice Animation")]
        [SerializeField] private GainDiceAnimation gainDiceAnimation = default;
        public int GainEpicDiceChance => gainEpicDiceChance;

        /// <summary>
        /// NonSerialized, so a raised chance is never written back to the asset; Initialize resets
        /// it from startingGainEpicDiceChance.
        /// </summary>
        [System.NonSerialized] private int gainEpicDiceChance = default;
        [System.NonSerialized] private EventButton eventButton = default;
        public override void Initialize(EventButton eventButton)
        {
            this.eventButton = eventButton;
            gainEpicDiceChance = startingGainEpicDiceChance;
        }
        public override void ExecuteAction(EventButton eventButton)
        {
            // Replaces the clearing's reward with the empty one before granting dice here.
            mapHandler.SetClearingReward(emptyClearingReward, false);
            // Seeds Unity's random with a value from the map handler, so the rolls and PickRandom
            // calls below follow that seed.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            List<Dice> epicAnyCharacterDice = dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(epicTier).diceList.Duplicate();
            List<Dice> epicCurrentCharacterDice = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(epicTier).diceList.Duplicate();
            // Epic candidates are the epic-tier dice unlocked for any character plus those
            // unlocked for the current character.
            List<Dice> epicDice = new List<Dice>();
            epicDice.AddRange(epicAnyCharacterDice);
            epicDice.AddRange(epicCurrentCharacterDice);
            List<Dice> epicAllUnlockedAnyCharacterDice = dicesRewardsListsList.GetAllUnlockedDiceButTierAnyCharacter(epicTier).Duplicate();
            List<Dice> epicAllUnlockedCurrentCharacterDice = dicesRewardsListsList.GetAllUnlockedDiceButTierCurrentCharacter(epicTier).Duplicate();
            // Non-epic candidates are every unlocked die outside the epic tier, again for any
            // character and for the current one.
            List<Dice> normalDice = new List<Dice>();
            normalDice.AddRange(epicAllUnlockedAnyCharacterDice);
            normalDice.AddRange(epicAllUnlockedCurrentCharacterDice);
            // Both lists are filtered before any pick, so muted dice cannot be drawn.
            AssetsReference.Instance.DiceReward.RemoveCharactersAndChapterMutedDiceFromList(epicDice);
            AssetsReference.Instance.DiceReward.RemoveCharactersAndChapterMutedDiceFromList(normalDice);

            List<Dice> diceRewards = new List<Dice>();
            // Each draw rolls its own chance, so three draws can yield anywhere from zero to three
            // epic dice.
            for (int i = 0; i < randomDiceAmount; i++)
            {
                if(RandomUtilities.RandomChanceWithSeed(gainEpicDiceChance))
                    diceRewards.Add(epicDice.PickRandom());
                else
                    diceRewards.Add(normalDice.PickRandom());
            }
            // Picks are marked discovered before omens and run modifiers may change them, so the
            // unmodified picks are what get recorded.
            dicesRewardsListsList.DiceDiscovered(diceRewards);
            diceRewards = MiscOmensHandler.Instance.GetModifiedDiceOmenActions(diceRewards);
            diceRewards = RunModifiers.RunModifiersManager.Instance.GetModifiedDiceRunModifier(diceRewards);
            // Dice go into allDicePool, not diceBag; the callback given to the animation sets the
            // player reward state.
            CoroutineHandler.Instance.Run(gainDiceAnimation.GetRewards(diceRewards, allDicePool, () => { GameStateManager.Instance.SetPlayerRewardStateState(); }, null, false, false));

        }
        public override string GetEventButtonResultText(string resultTextID)
        {
            // {0} is the dice count and {1} the current epic chance, so the text reflects any
            // increases already bought.
            return Smart.Format(GetLocalizedString(resultTextID), randomDiceAmount, gainEpicDiceChance);
        }

        /// <summary>
        /// Called by the increase action; it updates the stored button's text and restarts its text
        /// display three frames later, so Initialize must have stored eventButton first.
        /// </summary>
        public void IncreaseEpicChanceAmount(int gainEpicDiceChanceIncrease)
        {
            gainEpicDiceChance += gainEpicDiceChanceIncrease;
            eventButton.UpdateEventButtonText();
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, () =>
            {
                eventButton.StartShowingButtonTexts();
            });
        }
    }
}
