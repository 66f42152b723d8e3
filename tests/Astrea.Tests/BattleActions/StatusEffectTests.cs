/*
 * Checks the effect stacks on an enemy's UnitEffects: adding stacks, counting down at the end of
 * all turns, removing, Protection negating an effect marked as guarded against it, and Smoke Bomb
 * doubling the corruption taken. Every test uses a fresh rig with a "Crab" at 10.
 */
using Astrea;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    public class StatusEffectTests : EngineTest
    {
        readonly BattleRig battle;
        readonly UnitEffects effects;

        public StatusEffectTests()
        {
            battle = new BattleRig();
            effects = battle.Enemy("Crab", 10).GetComponent<UnitEffects>();
        }

        static EffectsList List => BattleRig.Effects;

        [Fact]
        public void An_effect_stacks_counts_down_at_the_end_of_all_turns_and_goes_at_zero()
        {
            // Stacks add: 2 + 1 = 3; the end of all turns takes one (3 to 2), and decreasing by 2
            // reaches zero, which removes the effect.
            effects.AddEffect(List.SmokeBombEffect, 2);
            effects.AddEffect(List.SmokeBombEffect, 1);
            Assert.Equal(3, effects.IsEffectActiveGetAmount(List.SmokeBombEffect, false));

            effects.OnEndOfAllTurns();
            Assert.Equal(2, effects.IsEffectActiveGetAmount(List.SmokeBombEffect, false));

            effects.DecreaseEffect(List.SmokeBombEffect, 2);
            EngineLoop.Run(5);
            Assert.False(effects.IsEffectActive(List.SmokeBombEffect, false));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Remove_effect_takes_it_off_whatever_its_amount()
        {
            effects.AddEffect(List.BarrierEffect, 4);
            effects.RemoveEffect(List.BarrierEffect);

            Assert.False(effects.IsEffectActive(List.BarrierEffect, false));
        }

        [Fact]
        public void Protection_negates_an_effect_it_guards_against_and_is_spent()
        {
            // Vendetta is marked negatable by PROTECTION, so a single Protection stack blocks it
            // and is used up.
            Effect debuff = List.VendettaEffect.Set("negatableByEffectEnum", ProtectionHollowSkinEnum.PROTECTION);
            effects.AddEffect(List.ProtectionEffect, 1);

            effects.AddEffect(debuff, 2);

            Assert.False(effects.IsEffectActive(debuff, false));
            Assert.False(effects.IsEffectActive(List.ProtectionEffect, false));
        }

        [Fact]
        public void Smoke_bomb_doubles_the_corruption_a_unit_takes()
        {
            effects.AddEffect(List.SmokeBombEffect, 1);
            // A dodge chance of 0 makes every hit land; purifying 8 leaves 2, and corrupting 3 is
            // expected to apply 6.
            List.SmokeBombEffect.Set("dodgePercentage", 0);
            CorruptionStats stats = effects.GetComponent<CorruptionStats>();
            stats.Purify(8, battle.Player);
            EngineLoop.Run(10);

            Assert.Equal(6, stats.Corrupt(3, battle.Player));
        }
    }
}
