/*
 * Tests of actions whose die face makes the player choose other dice. Battle builds a player turn
 * with a caster die and two starter dice in hand, and wires the choose-dice and cast states, the
 * slot panel and the cast button. Grab picks the caster by pad, and Cast drops other dice into the
 * opened slots, presses cast and runs frames until ChooseActionState returns. Each test then
 * checks slots, run-data counters, hand, discard and player effects.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameElements;
using Astrea.GameStates;
using Astrea.Tests.Battle;
using GalreNia.Variables;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    /// <summary>Actions that target dice: a die in hand whose face chooses other dice, cast through the choose-dice states.</summary>
    public class DiceTargetTests : EngineTest
    {
        static T Asset<T>(string name) where T : ScriptableObject => BattleScene.Asset<T>(name);
        static List<DiceInstance> Hand => PlayerDiceHandHolder.Instance.handDices;
        /// <summary>
        /// This single asset is the action reference that Battle hands to the battle handler and to
        /// every die in hand.
        /// </summary>
        static ActionInstanceReference Chosen => Asset<ActionInstanceReference>("actionInstanceReference");

        /// <summary>
        /// Both fields are set by Battle, so every test calls it first.
        /// </summary>
        BattleScene battle;
        CastButton cast;

        /// <summary>
        /// The battle at the player's turn with the caster (a die whose six faces are `action` of `value`) and two purify dice in hand,
        /// the choose-dice states, the slot panel and the cast button wired as the battle scene and the state assets hold them.
        /// </summary>
        DiceInstance Battle(ChooseDiceAction action, int value)
        {
            battle = new BattleScene().Load();
            // The die prefab's hand animations take time, as its file sets them.
            ((GameObject)battle.Scene.Find<DiceDrawingHandler>().Get("diceInstance3DPrefab")).GetComponent<DiceMovement>()
                .Set("afterRollingAnimDuration", 0.2f).Set("diceInHandRepositioningDuration", 0.2f);
            PlayerDice caster = Asset<PlayerDice>("Caster");
            caster.DiceName = "Caster";
            caster.DiceTier = Asset<DiceTier>("StarterTier");
            // All six faces are the same, so whatever face the roll shows, the caster carries this
            // action and value.
            caster.DiceFaces = Enumerable.Range(0, 6).Select(_ => new DiceFace("Choose", value, action)).ToArray();
            // One caster plus two starter dice, so the hand holds three dice and at most two can
            // go into slots.
            BattleScene.DicePool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(caster, 1), new InventoryItem(BattleScene.PlayerDie("Starter", 1, 1, 1, 1, 1, 1), 2) });
            BattleScene.Package("Pack", NodeEnum.BATTLENORMAL, BattleScene.EnemyData("Wolf", 5));

            DiceTargetCastState castState = Asset<DiceTargetCastState>("diceTargetCastState");
            castState.Set("joystickActions", new Action[] { Asset<DiceTargetCastStateJoystickAction>("DiceTargetCastStateJoystickAction") });
            GameState chooseState = Asset<GameState>("chooseDiceState").Set("joystickActions", new Action[0]);
            // The logic leads from the choose-dice state to the cast state; the action only uses
            // it once enableDiceLogic is set.
            DiceActionLogic_ChooseDice logic = Asset<DiceActionLogic_ChooseDice>("DiceActionLogic_ChooseDice").Set("actionGameState", castState).Set("chooseDicesState", chooseState);
            action.Set("enableDiceLogic", true).Set("diceActionLogic", logic);
            battle.States.Set("diceTargetCastState", castState);
            // Dice can be dragged both while choosing an action and while choosing dice.
            Asset<ActionInstanceData>("actionInstanceData").Set("pointAndClickDraggableStates", new List<GameState> { battle.States.ChooseActionState, chooseState });

            SceneContent scene = new SceneContent();
            DiceTargetCastSpacePanel panel = scene.Add<DiceTargetCastSpacePanel>();
            panel.Set("diceTargetCastSpacePrefab", BattleScene.Prefab("DiceTargetCastSpace", typeof(DiceTargetCastSpaceInstance)));
            cast = scene.Add<CastButton>().Set("diceTargetCastState", castState);
            Asset<TransformReference>("battleActionCastDicePlacementTransformReference").value = scene.Add<Transform>("BattleActionCastDicePlacement");
            // The panel spawns its slots when the choose-dice event is raised.
            BootstrapScene.Listen(scene, "OnChooseDiceState", panel.OnStartDiceTargetCastState);
            var discard = new GalreNia.Events.UnityListDiceInstanceEvent();
            discard.AddListener(battle.Scene.Find<DiceDiscardingHandler>().OnDiscardUsedDices);
            scene.Add<GalreNia.Events.ListDiceInstanceListener>().Set("_GameEvent", Asset<GalreNia.Events.ListDiceInstanceEvent>("OnDiscardUsedDices")).Set("_UnityEventResponse", discard);
            scene.Load();
            // The slot prefab is pooled only after the scene has loaded.
            PoolHandler.Instance.AddPool((GameObject)panel.Get("diceTargetCastSpacePrefab"));
            // The pop-up the player shows when an effect of its own triggers.
            GameObject effectFeedback = BattleScene.Prefab("EffectFeedback", typeof(OmenEffectFeedback));
            // Its texts are UI objects, each on a rect transform (the UI stand-in's Graphic doesn't add one).
            foreach (TMPro.TMP_Text text in effectFeedback.GetComponentsInChildren<TMPro.TMP_Text>(true)) text.gameObject.AddComponent<RectTransform>();
            PoolHandler.Instance.AddPool(effectFeedback);
            PlayerEffects.UnitFeedbackHandler.Set("effectFeedbackPrefab", effectFeedback);

            EngineLoop.Frame();
            battle.Battle.InitializeBattle(false, true);
            Assert.True(battle.PlayerTurnReached());
            // One reference asset is shared by the battle handler, the dice and the states.
            battle.Battle.Set("currentChooseDiceActionInstanceReference", Chosen.Set("externalSet", true));
            foreach (DiceInstance die in Hand) die.Set("chooseDiceActionInstanceReference", Chosen);
            // The caster is found by name, because the order of the hand comes from the draw.
            return Hand.First(d => d.Dice.DiceName == "Caster");
        }

        /// <summary>
        /// The panel keeps the slots it opened in this reference asset.
        /// </summary>
        static List<DiceTargetCastSpaceInstance> Slots => Asset<DiceTargetCastSpaceInstancesReference>("diceTargetCastSpaceInstancesReference").diceTargetCastSpaceInstances;

        /// <summary>The player picks the caster with the pad, as the choose-action state takes it.</summary>
        void Grab(DiceInstance caster)
        {
            // With the pad flag on, JoystickActionSelected counts as pad input and picks the
            // caster up.
            Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", true);
            caster.JoystickActionSelected();
            EngineLoop.Run(60);
        }

        /// <summary>The caster grabbed, the first `place` other dice dropped in the slots, the cast button pressed.</summary>
        List<DiceInstance> Cast(DiceInstance caster, int place)
        {
            // Other dice are taken in hand order, leaving the caster out, so place can be at most
            // 2.
            List<DiceInstance> others = Hand.Where(d => d != caster).Take(place).ToList();
            Grab(caster);
            Assert.Same(battle.States.ChooseDiceState, battle.States.CurrentState);
            for (int i = 0; i < place; i++) Slots[i].ActionDrop(others[i]);
            cast.CastButtonPressed();
            // Waits up to 600 frames for the cast to finish and ChooseActionState to return.
            EngineLoop.RunUntil(() => battle.States.CurrentState == battle.States.ChooseActionState, 600);
            return others;
        }

        PlayerEffects PlayerEffects => battle.Player.GetComponent<PlayerEffects>();

        [Fact]
        public void A_reroll_face_of_two_opens_two_slots_and_rerolls_the_dice_placed_in_them()
        {
            DiceInstance caster = Battle(Asset<RerollAction>("RerollAction"), 2);

            List<DiceInstance> chosen = Cast(caster, 2);

            // A value of 2 opens two slots and rerolls both dice. Only they stay in hand, and the
            // caster is the one die discarded.
            Assert.Equal(2, Slots.Count);
            Assert.Same(battle.States.ChooseActionState, battle.States.CurrentState);
            Assert.Equal(2, BattleScene.RunData.RerolledDiceAmount);
            Assert.Equal(chosen, Hand);
            Assert.Equal(1, BattleScene.Discard.GetDicesAmount());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_stunned_player_chooses_one_die_whatever_the_face_and_the_cast_spends_the_stun()
        {
            DiceInstance caster = Battle(Asset<RerollAction>("RerollAction"), 2);
            Effect stun = PlayerEffects.PlayerEffectsList.StunnedEffect;
            // Two stun stacks limit the choice to one slot even though the face value is 2; the
            // cast spends one stack, leaving 1.
            PlayerEffects.AddEffect(stun, 2);

            Cast(caster, 1);

            Assert.Single(Slots);
            Assert.Equal(1, BattleScene.RunData.RerolledDiceAmount);
            Assert.Equal(1, PlayerEffects.IsEffectActiveGetAmount(stun, false));
        }

        [Fact]
        public void Sands_of_time_keeps_the_played_die_in_hand_and_then_loses_a_stack()
        {
            DiceInstance caster = Battle(Asset<RerollAction>("RerollAction"), 1);
            SandsOfTimeEffect sands = PlayerEffects.PlayerEffectsList.SandsOfTimeEffect.Set("loseSandsOfTimeOnActivationAmount", 1);
            // With 100 stacks and a loss of 1 per activation, one cast leaves 99. The 180 extra
            // frames give the discard time to happen, yet the caster stays in hand.
            PlayerEffects.AddEffect(sands, 100);

            Cast(caster, 1);
            EngineLoop.Run(180);

            Assert.False(caster.Discarding);
            Assert.Contains(caster, Hand);
            Assert.Equal(0, BattleScene.Discard.GetDicesAmount());
            Assert.Equal(99, PlayerEffects.IsEffectActiveGetAmount(sands, false));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Enhance_raises_the_purify_face_of_each_chosen_die_to_its_value()
        {
            DiceInstance caster = Battle(Asset<EnhanceAction>("EnhanceAction").Set("newActionValue", 4).Set("enhanceAction", true), 1);

            DiceInstance chosen = Cast(caster, 1).Single();

            // The chosen die's face is raised to the 4 set on the action, and one enhancement is
            // counted.
            Assert.Equal(4, chosen.ActionFace.ActionValue);
            Assert.Equal(1, BattleScene.RunData.EnhancedDiceAmount);
            Assert.Same(battle.States.ChooseActionState, battle.States.CurrentState);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Enhance_with_a_new_action_that_empower_raises_adds_the_active_empower_to_the_chosen_die()
        {
            // The chosen die's purify face lacks the interaction that empower raises; the new action has it.
            BaseBattleActionData empowered = Asset<BaseBattleActionData>("EmpoweredPurifyData")
                .Set("battleActionInteractionEnums", new List<BattleActionInteractionEnum> { BattleActionInteractionEnum.PURIFY });
            // This new action carries the PURIFY interaction, which the chosen die's old face
            // lacks.
            PurifyAction newAction = Asset<PurifyAction>("EmpoweredPurifyAction").Set("baseBattleActionData", empowered);
            DiceInstance caster = Battle(Asset<EnhanceWithNewActionAction>("EnhanceWithNewActionAction")
                .Set("newActionValue", 4).Set("enhanceAction", true).Set("newBattleAction", newAction), 1);
            // Two stacks of empower on PURIFY are active before the cast.
            PlayerEffects.AddEffect(PlayerEffects.EffectsList.EmpowerEffect.Set("battleActionInteractionEnum", BattleActionInteractionEnum.PURIFY), 2);

            DiceInstance chosen = Cast(caster, 1).Single();

            Assert.Same(newAction, chosen.ActionFace.BattleAction);
            // The face now holds the new action, and its modified value is 6: the new value 4
            // raised by the two active empower stacks.
            Assert.Equal(6, chosen.ActionFace.ModifiedActionValue);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
