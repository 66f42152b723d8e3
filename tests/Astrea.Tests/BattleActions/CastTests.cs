/*
 * Tests casting a purify rune with the gamepad. Each test uses a rig battle with one enemy at 10
 * corruption, a purify action whose dice logic leads into the target-choosing state, and a rune
 * instance built around that action. The rune is grabbed from the choose-action state and Select
 * is held for one frame. The first test then reads the enemy's corruption, the used-rune list, the
 * run statistic and the battle handler's current action. The second test points target choice at
 * companions, of which the battle has none, and expects the state to stay put without exceptions.
 */
using System.Collections.Generic;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameElements;
using Astrea.GameStates;
using GalreNia.Variables;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    public class CastTests : EngineTest
    {
        readonly BattleRig battle;
        readonly GameObject enemy;

        public CastTests()
        {
            battle = new BattleRig();
            // Each test gets a fresh rig and a crab fixed at 10 corruption, so a purify of 3
            // leaves 7.
            enemy = battle.Enemy("Crab", 10);
        }

        /// <summary>The target-choosing state and the purify action that leads to it, as their assets hold them.</summary>
        static PurifyAction PurifyLeadingToChooseTarget()
        {
            ChooseTargetStateJoystickAction choose = BattleRig.Asset<ChooseTargetStateJoystickAction>("ChooseTargetStateJoystickAction");
            // Pad target choice lists enemies only here; the second test overwrites this same
            // asset after this helper runs.
            choose.Set("targetUnits", new List<TargetEnum> { BattleRig.Asset<EnemyTargetEnum>("EnemyTargetEnum") });
            GameState chooseTarget = BattleRig.Asset<GameState>("ChooseTargetState").Set("joystickActions", new Action[] { choose });
            // The dice logic sends the action into ChooseTargetState instead of resolving it at
            // once, so Select has a target step to pass through.
            DiceActionLogic logic = BattleRig.Asset<DiceActionLogic>("DiceActionLogic").Set("actionGameState", chooseTarget);
            return BattleRig.Asset<PurifyAction>("PurifyAction").Set("enableDiceLogic", true).Set("diceActionLogic", logic);
        }

        static RuneInstance Rune(PurifyAction action, int value)
        {
            SceneContent prefab = new SceneContent();
            RuneInstance rune = prefab.Add<RuneInstance>("Rune");
            // Makes the rune draggable in the choose-action state, the state that the grab starts
            // from.
            BattleRig.Asset<ActionInstanceData>("actionInstanceData").Set("pointAndClickDraggableStates",
                new List<GameState> { ReferenceSingleton<GameStateManager>.Instance.ChooseActionState });
            RuneInstanceOutlineHandler outline = prefab.AddChild<RuneInstanceOutlineHandler>(rune);
            foreach (string material in new[] { "playerDiceOutline", "mustUseOutline", "highlightOutline" })
                outline.Set(material, new Material((Shader)null));
            rune.Set("actionInstanceOutlineHandler", outline).Set("actionInstanceTrailHandler", prefab.AddChild<ActionInstanceTrailHandler>(rune)
                .Set("diceTrailDraggingPrefab", BattleRig.Trail).Set("diceTrailDraggingMustUsePrefab", BattleRig.Trail));
            RunesPanel panel = prefab.Add<RunesPanel>();
            prefab.Load();
            // The stand-in's Instantiate can't copy a Material (its Awake throws there): give the outline its copies.
            EngineLoop.Exceptions.RemoveAll(e => e is System.InvalidCastException);
            foreach (string material in new[] { "playerDiceOutlineRuntime", "mustUseOutlineRuntime", "highlightOutlineRuntime" })
                outline.Set(material, new Material((Shader)null));
            // The value 3 is what the first test's cast purifies from the enemy.
            rune.Initialize(new Rune("Purify", value, action, 0), panel);
            EngineLoop.Run(5);
            rune.OnToggleActionButton(true); // the player's turn enables the rune
            // Sixty frames let the enable step finish before a test grabs the rune.
            EngineLoop.Run(60);
            return rune;
        }

        const int Select = 2; // the pad's Select action (InputManager's action ids)

        // From the choose-action state, grabs the rune with the pad and presses Select once.
        void GrabWithThePadAndSelect(RuneInstance rune)
        {
            // Forces the choose-action state directly instead of playing through the start of a
            // turn.
            battle.States.Set("currentState", battle.States.ChooseActionState);
            rune.JoystickActionSelected();
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            // Select is held for exactly one frame and then released, so a single press is read;
            // the ten frames after it let the cast resolve.
            pad.SetButton(Select, true);
            EngineLoop.Frame();
            pad.SetButton(Select, false);
            EngineLoop.Run(10);
        }

        [Fact]
        public void A_grabbed_rune_cast_on_the_chosen_enemy_purifies_it_and_is_marked_used()
        {
            // The joystick flag is set on so that the pad path is the one the rune takes.
            BattleRig.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", true);
            RuneInstance rune = Rune(PurifyLeadingToChooseTarget(), 3);
            GrabWithThePadAndSelect(rune);

            // The enemy's 10 starting corruption minus the rune's 3.
            Assert.Equal(7, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Contains(0, BattleRig.Asset<PlayerCurrentRunes>("playerCurrentRunes").usedRuneIndexes);
            // The run's statistic counts the virtue once.
            Assert.Equal(1, BattleRig.Asset<PlayerRunData>("playerRunData").VirtuesUsedAmount);
            // Nothing is left held as the current action once the cast is done.
            Assert.Null(ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_grabbed_rune_whose_target_list_is_empty_waits_in_target_choice_and_select_throws_nothing()
        {
            BattleRig.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", true);
            PurifyAction action = PurifyLeadingToChooseTarget();
            // This must come after PurifyLeadingToChooseTarget, which sets the enemy list on the
            // same asset first.
            BattleRig.Asset<ChooseTargetStateJoystickAction>("ChooseTargetStateJoystickAction")
                .Set("targetUnits", new List<TargetEnum> { BattleRig.Asset<CompanionTargetEnum>("CompanionTargetEnum") }); // no companion in the battle
            RuneInstance rune = Rune(action, 3);
            GrabWithThePadAndSelect(rune);

            // With no valid target, the state machine stays in target choice instead of casting.
            Assert.Equal("ChooseTargetState", battle.States.CurrentState.name);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
