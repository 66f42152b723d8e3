/*
 * Tests the soul heat meter kept in the SoulHeat asset: changes are clamped to 0–10, count only
 * when Sothis is played, can be cancelled once, and survive a reset under Inner Warmth. Actions
 * that read the meter and the enemies' evil soul heat are covered too. The constructor empties the
 * hit-value effects and plays Sothis; one test switches to Moonie through Play.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    /// <summary>Sothis's soul heat: the meter, what reads it, and the enemies' evil soul heat.</summary>
    public class SoulHeatTests : EngineTest
    {
        readonly BattleRig battle;
        readonly GameObject enemy;
        readonly SoulHeat heat;

        public SoulHeatTests()
        {
            battle = new BattleRig();
            enemy = battle.Enemy("Crab", 10);
            // An empty array leaves no soul-heat hit effects to run.
            heat = BattleRig.Asset<SoulHeat>("soulHeat").Set("onSoulHitValueEffects", new OnSoulHeatHitValueEffects[0]);
            Play("Sothis");
        }

        static void Play(string character)
        {
            Character played = BattleRig.Asset<Character>(character);
            // CharacterName is set from the asset name, so the current character carries the name
            // each test plays.
            played.CharacterName = character;
            BattleRig.Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(played);
        }

        PlayerEffects PlayerEffects => battle.Player.GetComponent<PlayerEffects>();

        [Fact]
        public void A_soul_heat_based_purify_multiplies_by_the_heat_then_resets_it()
        {
            SoulHeatBasedAction action = BattleRig.Asset<SoulHeatBasedAction>("SoulHeatBasedAction")
                .Set("battleAction", BattleRig.Asset<PurifyAction>("PurifyAction")).Set("resetSoulHeatAfterUse", true);
            // At heat 3, a purify of 2 becomes 2 × 3 = 6, taking the enemy from 10 to 4; with
            // resetSoulHeatAfterUse the meter then goes back to 0.
            heat.ModifySoulHeat(3);

            action.CastTargetAmount(enemy, 2, battle.Player);
            EngineLoop.Run(10);

            Assert.Equal(4, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Equal(0, heat.SoulHeatCounter);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Bloody_solstice_with_vfx_on_but_no_vfx_held_still_resolves_and_is_removed()
        {
            BloodySolsticeActiveEffect solstice = PlayerEffects.PlayerEffectsList.BloodySolsticeActiveEffect.Set("enableVFX", true);
            BattleRig.EffectFeedback(PlayerEffects);
            PlayerEffects.AddEffect(solstice, 5);
            // Five stacks and heat 5 come before activation; the effect must then be gone within
            // 600 frames.
            heat.ModifySoulHeat(5);

            solstice.ActivateEffect(5, battle.Player);

            Assert.True(EngineLoop.RunUntil(() => !PlayerEffects.IsPlayerBloodySolstice(), 600));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Worked cases: 8 + 5 = 13 clamps to 10, 2 - 5 = -3 clamps to 0, and 3 + 4 = 7 stays.
        /// </summary>
        [Theory]
        [InlineData(8, 5, 10)]
        [InlineData(2, -5, 0)]
        [InlineData(3, 4, 7)]
        public void The_meter_stays_between_zero_and_ten(int start, int change, int expected)
        {
            heat.ModifySoulHeat(start);
            heat.ModifySoulHeat(change);

            Assert.Equal(expected, heat.SoulHeatCounter);
        }

        [Fact]
        public void Only_Sothis_has_soul_heat()
        {
            // The character is Moonie, so the change of 4 is expected to leave the meter at 0.
            Play("Moonie");
            heat.ModifySoulHeat(4);

            Assert.Equal(0, heat.SoulHeatCounter);
        }

        [Fact]
        public void A_cancelled_modification_skips_only_the_next_change()
        {
            // The first change (4) is skipped and the flag is spent, so the second (2) applies.
            heat.CancelNextSoulHeatModification = true;
            heat.ModifySoulHeat(4);
            heat.ModifySoulHeat(2);

            Assert.Equal(2, heat.SoulHeatCounter);
        }

        [Fact]
        public void Inner_warmth_keeps_the_heat_through_a_reset()
        {
            heat.ModifySoulHeat(6);
            // One Inner Warmth stack keeps 6 through the reset; once it is removed, the next reset
            // clears the meter to 0.
            PlayerEffects.AddEffect(PlayerEffects.PlayerEffectsList.InnerWarmthEffect, 1);
            heat.ResetSoulHeat();
            Assert.Equal(6, heat.SoulHeatCounter);

            PlayerEffects.RemoveEffect(PlayerEffects.PlayerEffectsList.InnerWarmthEffect);
            heat.ResetSoulHeat();
            Assert.Equal(0, heat.SoulHeatCounter);
        }

        [Theory]
        [InlineData(4, false)]
        [InlineData(5, true)]
        public void A_minimum_soul_heat_action_needs_its_minimum(int soulHeat, bool castable)
        {
            // The minimum of 5 is inclusive: heat 4 cannot cast, heat 5 can.
            MinimumSoulHeatAction action = BattleRig.Asset<MinimumSoulHeatAction>("MinimumSoulHeatAction").Set("minSoulHeatToUse", 5);
            heat.ModifySoulHeat(soulHeat);

            Assert.Equal(castable, action.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER));
        }

        [Fact]
        public void Evil_soul_heat_at_its_maximum_ends_the_player_turn()
        {
            EvilSoulHeat evil = BattleRig.Asset<EvilSoulHeat>("evilSoulHeat");

            // 12 clamps to 10; at the maximum the corrupted soul activates, the turn goes to
            // EndPlayerTurnState within 600 frames, and the flag is then expected to clear.
            evil.ModifyEvilSoulHeat(12);
            Assert.Equal(10, evil.EvilSoulHeatCounter);
            Assert.True(ReferenceSingleton<BattleHandler>.Instance.CorruptedSoulActivated);
            EngineLoop.RunUntil(() => battle.States.CurrentState == battle.States.EndPlayerTurnState, 600);

            Assert.Same(battle.States.EndPlayerTurnState, battle.States.CurrentState);
            Assert.False(ReferenceSingleton<BattleHandler>.Instance.CorruptedSoulActivated);
        }
    }
}
