/*
 * Checks how enemy corruption changes, both through the purify action and through direct Purify
 * and Corrupt calls on CorruptionStats, with defences and shields in between. Each test starts a
 * fresh battle rig with a "Crab" enemy at the given corruption. Purify and Corrupt return the
 * amount they apply at once. CurrentCorruption is read only after EngineLoop has run frames, and
 * hits made in the same window are clamped together. Effects are looked up by property name, so
 * the theory data can carry them as strings.
 */
using System;
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    public class PurifyCorruptTests : EngineTest
    {
        readonly BattleRig battle;

        public PurifyCorruptTests() { battle = new BattleRig(); }

        /// <summary>
        /// Reflection reads the EffectsList property of that name; an unknown name makes
        /// GetProperty return null and the call throw a NullReferenceException.
        /// </summary>
        static Effect Named(string effect) => (Effect)BattleRig.Effects.GetType().GetProperty(effect).GetValue(BattleRig.Effects);

        [Fact]
        public void Purify_action_from_the_player_lowers_the_enemy_corruption()
        {
            GameObject enemy = battle.Enemy("Crab", 10);

            // A purify of 3 on an enemy at 10 is expected to leave 7.
            BattleRig.Asset<PurifyAction>("PurifyAction").CastTargetAmount(enemy, 3, battle.Player);
            EngineLoop.Run(10);

            Assert.Equal(7, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Worked numbers: Thick Skin 2 against 5 applies 5 - 2 = 3 and leaves 7; both Reinforced
        /// cases apply 0 and leave the enemy at 10.
        /// </summary>
        [Theory]
        [InlineData("ThickSkinEffect", 2, 5, 3, 0)]     // Thick Skin subtracts and stays
        [InlineData("ReinforcedEffect", 3, 5, 0, 0)]    // Reinforced no higher than the hit blocks it all and is spent
        [InlineData("ReinforcedEffect", 3, 2, 0, 2)]    // a higher Reinforced blocks it all and loses one stack
        public void Defences_reduce_a_purify(string defence, int stacks, int purify, int applied, int stacksLeft)
        {
            GameObject enemy = battle.Enemy("Crab", 10);
            UnitEffects effects = enemy.GetComponent<UnitEffects>();
            effects.AddEffect(Named(defence), stacks);

            Assert.Equal(applied, enemy.GetComponent<CorruptionStats>().Purify(purify, battle.Player));
            // Stacks are checked only for Reinforced; the Thick Skin row's stacksLeft of 0 is
            // never read.
            if (defence != "ThickSkinEffect") Assert.Equal(stacksLeft, effects.IsEffectActiveGetAmount(Named(defence), false));
            EngineLoop.Run(10);
            Assert.Equal(10 - applied, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
        }

        [Theory]
        [InlineData("LightShieldEffect", 2, 5, 3)]
        [InlineData("BarrierEffect", 1, 5, 0)]
        [InlineData("IncorruptibleEffect", 1, 5, 0)]
        public void Shields_reduce_a_corruption(string shield, int stacks, int corrupt, int applied)
        {
            GameObject enemy = battle.Enemy("Crab", 10);
            // Purifying 6 first brings the enemy to 4, leaving room for corruption to rise; Light
            // Shield 2 against 5 then expects 4 + 3 = 7.
            enemy.GetComponent<CorruptionStats>().Purify(6, battle.Player);
            EngineLoop.Run(10);
            enemy.GetComponent<UnitEffects>().AddEffect(Named(shield), stacks);

            Assert.Equal(applied, enemy.GetComponent<CorruptionStats>().Corrupt(corrupt, battle.Player));
            EngineLoop.Run(10);
            Assert.Equal(4 + applied, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
        }

        [Fact]
        public void An_enemy_in_an_area_with_a_single_battle_starts_with_its_corruption()
        {
            // Adding one battle index to the map handler sets up the single-battle area the test
            // name describes.
            BattleRig.Asset<MapHandler>("mapHandler").BattleIndexes.Add(0);

            GameObject enemy = battle.Enemy("Crab", 10);

            Assert.Equal(10, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
        }

        [Fact]
        public void Hits_in_one_window_are_clamped_together()
        {
            GameObject enemy = battle.Enemy("Crab", 10);
            CorruptionStats stats = enemy.GetComponent<CorruptionStats>();

            // Neither call is followed by a frame, so both fall in one window: 10 - 4 + 30 = 36,
            // clamped to 10.
            stats.Purify(4, battle.Player);
            stats.Corrupt(30, battle.Player);
            EngineLoop.Run(10);

            Assert.Equal(10, stats.CurrentCorruption);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void An_enemy_purified_to_zero_is_defeated_and_a_purged_source_ends_the_battle(bool corruptionSource)
        {
            GameObject enemy = battle.Enemy("Crab", 5);
            GameObject other = battle.Enemy("Eel", 5);
            // Only this enemy's source flag changes between cases; "Eel" stays active, so
            // activeCorruptedAnimals is expected to hold it alone.
            enemy.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.CorruptionSource = corruptionSource;

            // Purifying 9 overshoots the enemy's 5 and drives it to zero.
            BattleRig.Asset<PurifyAction>("PurifyAction").CastTargetAmount(enemy, 9, battle.Player);
            EngineLoop.Run(20);

            Assert.True(enemy.GetComponent<CorruptionStats>().IsDefeated());
            Assert.Equal(new[] { other }, BattleRig.Enemies.activeCorruptedAnimals);
            Assert.Equal(corruptionSource, battle.States.ActionsQueueState.CorruptionSourcePurged);
        }
    }
}
