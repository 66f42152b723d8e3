/*
 * Exercises three player effects on the rig battle: paralyze shrinking the dice draw, silenced
 * spending runes at turn start, and soul stigma purifying an enemy when an affliction lands on it.
 * Setup packages a normal battle, resets the run stats and starts battle turns. It also registers
 * the effect pop-up pool for the player and the crab, so effect triggers have a feedback object to
 * spawn. Tests that queue actions wait until the actions queue state reports nothing queued or
 * executing.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    /// <summary>Effects that change what the player's actions do: paralyze (fewer dice drawn), silenced (runes spent), soul stigma (afflictions purify).</summary>
    public class HexEffectTests : EngineTest
    {
        readonly BattleRig battle;
        readonly GameObject enemy;

        public HexEffectTests()
        {
            battle = new BattleRig();
            enemy = battle.Enemy("Crab", 10);
            Astrea.Tests.Battle.BattleScene.Package("Pack", NodeEnum.BATTLENORMAL);
            BattleRig.Asset<PlayerRunStats>("playerRunStats").OnResetToStartRunState();
            BattleRig.Asset<PlayerRunStats>("playerRunStats").InitializeTurnsBattle();
            BattleRig.EffectFeedback(PlayerEffects, enemy.GetComponent<UnitEffects>());
        }

        PlayerEffects PlayerEffects => battle.Player.GetComponent<PlayerEffects>();
        PlayerEffectsList List => PlayerEffects.PlayerEffectsList;

        /// <summary>
        /// Stops waiting after 3000 frames, even if the queue has not emptied.
        /// </summary>
        void RunQueue() => EngineLoop.RunUntil(() => !battle.States.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting(), 3000);

        [Fact]
        public void Paralyze_lowers_the_draw_by_its_amount_and_by_each_increase()
        {
            BattleRig.Asset<Character>("Moonie").Set("defaultDrawDiceAmount", 5);
            PlayerDiceHandHolder hand = ReferenceSingleton<PlayerDiceHandHolder>.Instance;
            // Loads the character's default of 5 into the hand holder; this is the base that the
            // paralyze amounts subtract from.
            hand.SetDefaultDrawDicesAmount();

            PlayerEffects.AddEffect(List.ParalyzeEffect, 2);
            // 5 - 2 = 3.
            Assert.Equal(3, hand.GetDrawDiceAmountWithOmensModifiers());

            PlayerEffects.AddEffect(List.ParalyzeEffect, 1);
            // The extra 1 stacks to a total of 3, so 5 - 3 = 2.
            Assert.Equal(2, hand.GetDrawDiceAmountWithOmensModifiers());
        }

        [Fact]
        public void Silenced_at_the_start_of_the_turn_spends_every_rune()
        {
            PlayerCurrentRunes runes = BattleRig.Asset<PlayerCurrentRunes>("playerCurrentRunes");
            // Two rune slots with none used yet; silence should mark both indexes, 0 and 1.
            runes.Runes = new Rune[2];
            runes.usedRuneIndexes.Clear();
            PlayerEffects.AddEffect(List.SilencedEffect, 1);

            PlayerEffects.OnStartTurnEffects();
            RunQueue();

            Assert.Equal(new[] { 0, 1 }, runes.usedRuneIndexes);
            Assert.True(PlayerEffects.IsPlayerSilenced());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Soul_stigma_purifies_an_enemy_by_its_amount_when_an_affliction_lands()
        {
            PlayerEffects.AddEffect(List.SoulStigmaEffect, 3);
            UnitEffects enemyEffects = enemy.GetComponent<UnitEffects>();
            // The affliction flag is switched on so that the stigma trigger treats this effect as
            // an affliction.
            Effect affliction = BattleRig.Effects.AfflictionEffect.Set("affliction", true);
            enemyEffects.AddEffect(affliction, 1);
            RunQueue();

            // 10 minus the stigma amount of 3.
            Assert.Equal(7, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
