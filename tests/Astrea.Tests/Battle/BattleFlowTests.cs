using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Battle
{
    public class BattleFlowTests : EngineTest
    {
        [Fact]
        public void Turns_cycle_draw_player_enemy_end_of_all_and_round_again_each_entering_its_state()
        {
            BattleScene battle = new BattleScene().Load();
            TurnManager turns = battle.Turns;
            GameStateManager states = battle.States;

            BattleScene.Package("Empty", NodeEnum.BATTLENORMAL);
            turns.InitializeTurnsBattle();
            // One enemy is made active before the first turn starts, so the round has an enemy
            // turn to reach.
            BattleScene.Enemies.activeCorruptedAnimals.Add(PoolHandler.Instance.GetObject("Enemy"));
            turns.InitializeTurn();
            Assert.Same(turns.DrawTurn, turns.CurrentTurn);
            Assert.Same(states.StartPlayerTurnState, states.CurrentState);
            // After the draw turn, each StartNextTurn moves one step along player, enemy and
            // end-of-all, then wraps back to draw for the next round.
            var expected = new (Turn, GameState)[]
            {
                (turns.PlayerTurn, states.ChooseActionState), (turns.EnemyTurn, states.CorruptPlayerState),
                (turns.EndOfAllTurn, states.EndOfAllTurnState), (turns.DrawTurn, states.StartPlayerTurnState),
            };
            foreach (var (turn, state) in expected)
            {
                turns.StartNextTurn();
                Assert.Same(turn, turns.CurrentTurn);
                Assert.Same(state, states.CurrentState);
            }
        }
    

        [Fact]
        public void Set_state_keeps_its_guards_death_same_state_queue_lock_and_end_of_battle_once()
        {
            GameStateManager states = new BattleScene().Load().States;

            // The scene starts in MapState, so the first change records it as the previous state;
            // setting the current state again leaves that record as it was.
            states.SetState(states.NoInteractionState);
            Assert.Same(states.MapState, states.PreviouslyGameState);
            states.SetState(states.NoInteractionState);
            Assert.Same(states.MapState, states.PreviouslyGameState);

            // While the queue lock is set, a request for EndOfBattleState is refused and
            // NoInteractionState stays current.
            states.EndOfBattleStateQueueLock = true;
            states.SetState(states.EndOfBattleState);
            Assert.Same(states.NoInteractionState, states.CurrentState);

            // Once DeathState is entered, ChooseActionState is refused, but PlayerUnlockablesState
            // is still accepted.
            states.SetState(states.DeathState);
            states.SetState(states.ChooseActionState);
            Assert.Same(states.DeathState, states.CurrentState);
            states.SetState(states.PlayerUnlockablesState);
            Assert.Same(states.PlayerUnlockablesState, states.CurrentState);

            // After ResetGameStateSOs, the first TryEnterEndOfBattleStateFirstTimeOnly enters
            // EndOfBattleState; a second call after leaving it changes nothing.
            states.ResetGameStateSOs();
            states.SetState(states.NoInteractionState);
            states.TryEnterEndOfBattleStateFirstTimeOnly();
            Assert.Same(states.EndOfBattleState, states.CurrentState);
            states.SetState(states.NoInteractionState);
            states.TryEnterEndOfBattleStateFirstTimeOnly();
            Assert.Same(states.NoInteractionState, states.CurrentState);
        }

        [Fact]
        public void A_once_per_battle_die_cast_on_the_players_turn_is_set_aside_for_the_battle_and_not_discarded()
        {
            // The purify action's once-per-battle flag sends the cast die to this inventory asset
            // instead of to the discard pile.
            PlayerDiceInventoryData setAside = BattleScene.Asset<PlayerDiceInventoryData>("oncePerBattleDice");
            BattleScene.Asset<PurifyAction>("PurifyAction").Set("oncePerBattle", true).Set("oncePerBattleDice", setAside);
            BattleScene battle = BattleScene.Started(5, BattleScene.EnemyData("Wolf", 5));
            // The used-dice discard event, wired to the discarding handler as the battle scene wires it.
            SceneContent scene = new SceneContent();
            var discard = new GalreNia.Events.UnityListDiceInstanceEvent();
            discard.AddListener(battle.Scene.Find<DiceDiscardingHandler>().OnDiscardUsedDices);
            scene.Add<GalreNia.Events.ListDiceInstanceListener>().Set("_GameEvent", BattleScene.Asset<GalreNia.Events.ListDiceInstanceEvent>("OnDiscardUsedDices")).Set("_UnityEventResponse", discard);
            scene.Load();
            // A die can only be taken from the hand once the player's turn is reached.
            Assert.True(battle.PlayerTurnReached());

            DiceInstance die = PlayerDiceHandHolder.Instance.handDices[0];
            battle.Battle.SetCurrentActionInstance(die);
            // The first die in hand becomes the current action and is cast; 60 frames let the
            // cast's coroutines finish.
            battle.Battle.ActionCasted();
            EngineLoop.Run(60);

            // The die has left the hand, sits alone in the set-aside inventory, and the discard
            // pile is empty.
            Assert.DoesNotContain(die, PlayerDiceHandHolder.Instance.handDices);
            Assert.Equal(1, setAside.GetDicesAmount());
            Assert.Equal(0, BattleScene.Discard.GetDicesAmount());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
