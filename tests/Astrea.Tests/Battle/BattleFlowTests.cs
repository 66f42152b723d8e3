using Astrea;
using Astrea.GameStates;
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

            // This package has no enemies, so one pooled enemy is added by hand before
            // InitializeTurn.
            BattleScene.Package("Empty", NodeEnum.BATTLENORMAL);
            turns.InitializeTurnsBattle();
            BattleScene.Enemies.activeCorruptedAnimals.Add(PoolHandler.Instance.GetObject("Enemy"));
            turns.InitializeTurn();
            Assert.Same(turns.DrawTurn, turns.CurrentTurn);
            Assert.Same(states.StartPlayerTurnState, states.CurrentState);
            // Each StartNextTurn moves one step on from the draw turn, ending back on the draw
            // turn, and every turn must enter its own state.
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

            // Load leaves MapState current, so the first switch records it as the previous state.
            states.SetState(states.NoInteractionState);
            Assert.Same(states.MapState, states.PreviouslyGameState);
            // Setting the state already current must leave the previous state alone.
            states.SetState(states.NoInteractionState);
            Assert.Same(states.MapState, states.PreviouslyGameState);

            // While the queue lock is set, a request for the end-of-battle state is refused.
            states.EndOfBattleStateQueueLock = true;
            states.SetState(states.EndOfBattleState);
            Assert.Same(states.NoInteractionState, states.CurrentState);

            // Once in the death state, the choose-action state is refused but the
            // player-unlockables state is still accepted.
            states.SetState(states.DeathState);
            states.SetState(states.ChooseActionState);
            Assert.Same(states.DeathState, states.CurrentState);
            states.SetState(states.PlayerUnlockablesState);
            Assert.Same(states.PlayerUnlockablesState, states.CurrentState);

            // Resetting the state assets clears the "already called" mark, so only the first try
            // below enters the end-of-battle state.
            states.ResetGameStateSOs();
            states.SetState(states.NoInteractionState);
            states.TryEnterEndOfBattleStateFirstTimeOnly();
            Assert.Same(states.EndOfBattleState, states.CurrentState);
            states.SetState(states.NoInteractionState);
            states.TryEnterEndOfBattleStateFirstTimeOnly();
            Assert.Same(states.NoInteractionState, states.CurrentState);
        }
    }
}
