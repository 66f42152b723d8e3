/*
 * Adds a seeded random die to the run's dice pool at the start of a new run and remembers it for
 * other modifiers. InitializeNewRun registers the asset, picks the die, adds the copies and saves.
 * Initialize only registers it.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "ReliableEightRunModifier", menuName = "Data/RunModifiers/ReliableEightRunModifier", order = 0)]
    public class ReliableEightRunModifier : RunModifier
    {
        private Dice diceAddedToPool;
        public Dice DiceAddedToPool => diceAddedToPool;
        /// <summary>
        /// Seeding from the run seed before the pick makes the same seed yield the same die; the
        /// die is added runModifierVariableAmount times.
        /// </summary>
        public override void InitializeNewRun()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.ReliableEightRunModifier = this;
            RandomUtilities.SetUnityEngineRandomInitStateSeed(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed());
            diceAddedToPool = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.GetRandomDiceWithRandomChanceOfBeingCharacterDice(null);
            ReferenceSingleton<AssetsReference>.Instance.DicePool.IncreaseDiceAmount(diceAddedToPool, runModifierVariableAmount, false, true, false, default, false);
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveDiceInventory();
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.StoreCachedFile();
        }

        /// <summary>
        /// Does not set DiceAddedToPool, which is assigned only in InitializeNewRun; the draft
        /// modifier reads it only on a new run.
        /// </summary>
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.ReliableEightRunModifier = this;
        }
    }
}
