/*
 * Tests of blessings (omens) taking part in battle: at end of turn, under an area purify that
 * reaches the player, at the battle's end, on a critical multiplier and in die-tier counting. Each
 * test sets asset fields by name and starts a battle through OmenTests.Started with the blessing.
 * It then acts through the end-turn button, a direct cast or a pad selection, and checks enemy
 * corruption, blessing state and the loop's exceptions. StartedWithPadTargeting and
 * PlayTheFirstDieOnTheEnemy work as a pair: the first makes a purify face lead to an enemy target
 * choice while the pad is in use, the second grabs a die and presses Select.
 */
using System.Collections.Generic;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameElements;
using Astrea.GameStates;
using GalreNia.Variables;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.OmenTests;
using BattleRun = Astrea.Tests.Battle.BattleScene;

namespace Astrea.Tests.Run
{
    public class OmenHookTests : EngineTest
    {
        /// <summary>Started (OmenTests), the purify faces leading to the pad's target choice on the enemy, as their assets hold them.</summary>
        static BattleRun StartedWithPadTargeting(OmenData omen)
        {
            // The target choice offers enemies only.
            ChooseTargetStateJoystickAction choose = BattleRun.Asset<ChooseTargetStateJoystickAction>("ChooseTargetStateJoystickAction")
                .Set("targetUnits", new List<TargetEnum> { BattleRun.Asset<EnemyTargetEnum>("EnemyTargetEnum") });
            GameState chooseTarget = BattleRun.Asset<GameState>("ChooseTargetState").Set("joystickActions", new Action[] { choose });
            // Turning dice logic on and pointing it at chooseTarget makes a played purify face go
            // to the target choice, where the pad action above picks the enemy.
            BattleRun.Asset<PurifyAction>("PurifyAction").Set("enableDiceLogic", true)
                .Set("diceActionLogic", BattleRun.Asset<DiceActionLogic>("DiceActionLogic").Set("actionGameState", chooseTarget));
            BattleRun.Asset<ActionInstanceData>("actionInstanceData").Set("pointAndClickDraggableStates", new List<GameState> { BattleRun.Asset<ChooseActionState>("chooseActionState") });
            // Marks the pad as in use so the die is handled on the pad path and not by dragging.
            BattleRun.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", true);
            return Started(20, omen);
        }

        /// <summary>The player grabs the first die in hand with the pad and presses Select on the enemy.</summary>
        static void PlayTheFirstDieOnTheEnemy()
        {
            // The enemy prefab's spot a die is brought to when cast on it.
            new GameObject("DicePlacement", typeof(DicePlacement)).transform.SetParent(BattleRun.Enemies.activeCorruptedAnimals[0].transform, false);
            // The grab must be accepted; otherwise the Select press below has nothing to cast.
            Assert.True(PlayerDiceHandHolder.Instance.handDices[0].JoystickActionSelected());
            EngineLoop.Run(10);
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            pad.SetButton(2, true); // the pad's Select
            // Select is held for one frame only, a single press.
            EngineLoop.Frame();
            pad.SetButton(2, false);
            // 120 frames for the die to travel and the purify to resolve.
            EngineLoop.Run(120);
        }

        [Fact]
        public void An_end_of_turn_blessing_fires_when_the_player_ends_the_turn()
        {
            // Balance of Reckoning at an even soul heat: its affliction part then its boost, both purifying every enemy here.
            OmenLogic purify = BattleRun.Asset<BattleActionAreaEnemyOmenLogic>("purifyEnemiesLogic").Set("directPurifyCorruptEnum", DirectPurifyCorruptEnum.DirectPurify);
            // Affliction 3 and a boost face of 2, both through the direct purify logic.
            BalanceOfReckoningOmenData omen = NodeWorld.Omen<BalanceOfReckoningOmenData>("Balance").Set("omenLogic", purify).Set("afflictionAmount", 3)
                .Set("boostOmenLogicActionFace", new OmenLogicActionFace { OmenLogic = purify, ActionFace = new ActionFace("Boost", 2, BattleRun.Asset<PurifyAction>("PurifyAction")) });
            BattleRun battle = Started(20, omen);
            Assert.True(battle.PlayerTurnReached());

            battle.EndTurn.OnEndTurnButtonPressed();
            // The end-of-turn hooks have run once the enemy's turn is current; up to 2000 frames
            // are allowed.
            Assert.True(EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.EnemyTurn, 2000));

            // 15 is 20 less the affliction's 3 and the boost's 2.
            Assert.Equal(15, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_purify_the_player_blessing_is_met_by_an_area_purify_that_reaches_the_player_after_an_enemy()
        {
            EndTurnConditionPurifyOmenData omen = NodeWorld.Omen<EndTurnConditionPurifyOmenData>("Mirror").Set("playerPurifyOmenType", PlayerPurifyOmenType.PLAYER);
            BattleRun battle = Started(20, omen);
            Assert.True(battle.PlayerTurnReached());

            // The enemy comes first in the targets, the player after it.
            var targets = new List<GameObject> { BattleRun.Enemies.activeCorruptedAnimals[0], battle.Player };
            // An area cast of 1 over the enemy then the player, with the player as caster.
            BattleRun.Asset<PurifyAction>("PurifyAction").AreaCastTargetAmount(targets, 1, battle.Player);
            EngineLoop.Run(60);

            // AlreadyUsed shows the blessing met the purify that reached the player.
            Assert.True(omen.AlreadyUsed);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_fallen_star_blocks_runes_in_battle_and_turns_into_the_rising_star_in_its_slot_when_the_battle_ends()
        {
            OmenData rising = NodeWorld.Omen<OnStartOfTurnOmenData>("RisingStar");
            OmenData other = NodeWorld.Omen<OnStartOfTurnOmenData>("Tide");
            // A corruption of 5 lets the single cast of 5 below end the battle. The Tide blessing
            // sits in the second slot to show slot order is kept.
            BattleRun battle = Started(5, NodeWorld.Omen<FallenStarOmenData>("FallenStar").Set("risingStarOmenData", rising), other);
            PlayerCurrentRunes runes = BattleRun.Asset<PlayerCurrentRunes>("playerCurrentRunes");
            Assert.True(battle.PlayerTurnReached());
            Assert.True(runes.PlayerHaveFallenStar);
            // The battle was entered from its map node.
            BattleRun.Maps.Map.MapLevels[0].NodeDatas[0].NodeEnum = NodeEnum.BATTLENORMAL;
            BattleRun.Maps.Map.MapLevels[0].NodeDatas[0].Reward = "normalBattleReward";
            BattleRun.Maps.SetBattleScene();

            BattleRun.Asset<PurifyAction>("PurifyAction").CastTargetAmount(BattleRun.Enemies.activeCorruptedAnimals[0], 5, battle.Player);
            // Up to 3000 frames for the battle to reach its end state, then 60 more for the swap.
            Assert.True(EngineLoop.RunUntil(() => battle.States.CurrentState == battle.States.EndOfBattleState, 3000));
            EngineLoop.Run(60);

            // RisingStar comes first because it takes FallenStar's slot; Tide stays second.
            Assert.Equal(new[] { rising, other }, NodeWorld.Omens.RuntimeOmens.ConvertAll(o => o.OmenData));
            Assert.False(runes.PlayerHaveFallenStar);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Celestial_dew_raises_the_critical_multiplier_of_a_die_whose_second_action_confuses()
        {
            // A purify of 2 with a confuse second action, on a sure critical of x2: the dew (the one the critical effect names) adds 3 for the confuse, so 2 x 5 purified.
            CelestialDewOmenData dew = NodeWorld.Omen<CelestialDewOmenData>("celestialDewOmenData").Set("multiplierIncreaseAmount", 3);
            CriticalEffect critical = BattleRun.Asset<CriticalEffect>("criticalEffect").Set("criticalMultiplierStartingAmount", 2);
            ConfuseAction confuse = BattleRun.Asset<ConfuseAction>("ConfuseAction").Set("enableDiceSecondActionLogic", true)
                .Set("diceSecondActionLogic", BattleRun.Asset<DiceSecondActionLogic_NoCast>("DiceSecondActionLogic_NoCast"));
            BattleRun battle = StartedWithPadTargeting(dew);
            // Six identical faces, one per int in the array: purify 2 with a confuse of 1,
            // whichever face is rolled.
            BattleRun.Asset<PlayerDice>("Starter").DiceFaces = System.Array.ConvertAll(new int[6], _ => new DiceFace("PurifyConfuse", 2, BattleRun.Asset<PurifyAction>("PurifyAction"), 1, confuse));
            Assert.True(battle.PlayerTurnReached());
            battle.Player.GetComponent<PlayerEffects>().AddEffect(critical, 100);
            Astrea.Tests.BattleActions.BattleRig.EffectFeedback(battle.Player.GetComponent<PlayerEffects>());

            PlayTheFirstDieOnTheEnemy();

            // From 20, a purify of 2 at a multiplier of 5 leaves 10.
            Assert.Equal(10, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_dice_tier_blessing_counts_a_used_die_of_its_tier()
        {
            OnRestartCounterStartTurnDiceTierOmenData omen = NodeWorld.Omen<OnRestartCounterStartTurnDiceTierOmenData>("Tiered").Set("diceTier", BattleRun.Asset<DiceTier>("StarterTier"));
            // With a trigger of 3, a single die use moves the counter to 1 without reaching the
            // trigger.
            omen.EnableOmenCounter = true;
            omen.TriggerAmount = 3;
            BattleRun battle = StartedWithPadTargeting(omen);
            Assert.True(battle.PlayerTurnReached());

            PlayTheFirstDieOnTheEnemy();

            Assert.Equal(1, omen.Counter);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
