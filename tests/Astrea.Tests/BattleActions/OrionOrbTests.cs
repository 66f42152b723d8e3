/*
 * Builds Orion's orb ring from a hand-assembled prefab, hands it to the player's effects, then
 * casts the move-orbs action and checks which ability ends up at the front. The constructor runs
 * in a fixed order: it flags the front-orb reference and index assets as externally set, loads the
 * prefab before swapping its orbs' materials, and makes Orion current before
 * PlayerEffects.Initialize. Only then does it take that component's OrionAstrarium as the ring.
 * Each case waits for the action queues to drain and compares the front reference, the run data's
 * moved count and the front orb's angle.
 */
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    /// <summary>Orion's astrarium: the ring of four orbs his starting prefab brings, turned by the move-orbs action.</summary>
    public class OrionOrbTests : EngineTest
    {
        readonly BattleRig battle;
        /// <summary>
        /// Four distinct ability instances let Assert.Same tell which one sits at the front; they
        /// go into the ring in order, and the test expects abilities[0] at the front before any
        /// move.
        /// </summary>
        readonly StarAbility[] abilities = Enumerable.Range(0, 4).Select(_ => ScriptableObject.CreateInstance<StarAbility>()).ToArray();
        OrionAstrarium ring;

        public OrionOrbTests()
        {
            battle = new BattleRig();
            // One enemy starting at 10 corruption, so the battle has a side to act against.
            battle.Enemy("Crab", 10);
            Astrea.Tests.Battle.BattleScene.Package("Pack", NodeEnum.BATTLENORMAL);
            // The front orb's reference and index are set by the ring, as their assets allow.
            Front.Set("externalSet", true);
            // The active index starts at 0, matching abilities[0] being the front orb at the start
            // of every case.
            BattleRig.Asset<GalreNia.Variables.IntReference>("activeStarIndexIntReference").Set("externalSet", true).Set("value", 0);
            // The astrarium prefab: four orbs on an ellipse around its centre, each with its star image.
            SceneContent prefab = new SceneContent();
            OrionAstrarium astrarium = prefab.Track(GameObject.Prefab("OrionAstrarium", typeof(OrionAstrarium)).GetComponent<OrionAstrarium>());
            StarAbilityInstance[] orbs = Enumerable.Range(0, 4).Select(i => prefab.AddChild<StarAbilityInstance>(astrarium, "Orb" + i)).ToArray();
            foreach (StarAbilityInstance orb in orbs)
                orb.Set("starImage", prefab.AddChild<UnityEngine.UI.Image>(orb, "Star"));
            // The four angles are the orbs' starting places, and radiusX 2 with radiusY 1 makes
            // the ellipse twice as wide as it is tall; -45, the first angle, is where the test
            // expects the front orb to end.
            astrarium.Set("starAbilityInstances", orbs).Set("starAbilities", abilities.ToList()).Set("startAbilityAngles", new[] { -45, 45, 135, -135 })
                .Set("radiusX", 2f).Set("radiusY", 1f).Set("starAbilityMovementDuration", 0.3f);
            prefab.Load();
            foreach (StarAbilityInstance orb in orbs) orb.GetComponentInChildren<UnityEngine.UI.Image>(true).material = new Material((Shader)null);

            // Orion gets the astrarium as his enabled starting prefab, and the run data then makes
            // him the current character.
            Character orion = BattleRig.Asset<Character>("Orion").Set("enableStartingPrefab", true).Set("startingPrefab", astrarium.gameObject)
                .Set("animationData", BattleRig.Animations("Orion"));
            BattleRig.Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(orion);
            PlayerEffects effects = battle.Player.GetComponent<PlayerEffects>();
            effects.Initialize();
            ring = effects.OrionAstrarium;
            // A few frames run so the ring is in place before any case casts.
            EngineLoop.Run(5);
        }

        static StarAbilityReference Front => BattleRig.Asset<StarAbilityReference>("starAbilityReference");

        /// <summary>
        /// Worked cases: clockwise by 1 moves the front from 0 to 1; counterclockwise by 1 gives (0
        /// - 1 + 4) mod 4 = 3; clockwise by 5 gives (0 + 5) mod 4 = 1, so the ring wraps.
        /// </summary>
        [Theory]
        [InlineData(MoveOrbsAction.MoveOrbsEnum.CLOCKWISE, 1, 1)]
        [InlineData(MoveOrbsAction.MoveOrbsEnum.COUNTERCLOCKWISE, 1, 3)]
        [InlineData(MoveOrbsAction.MoveOrbsEnum.CLOCKWISE, 5, 1)]
        public void Moving_the_orbs_turns_the_ring_and_brings_the_next_orb_to_the_front(MoveOrbsAction.MoveOrbsEnum direction, int amount, int front)
        {
            Assert.Same(abilities[0], Front.Value);

            BattleRig.Asset<MoveOrbsAction>("MoveOrbsAction").Set("moveOrbsEnum", direction).CastAmount(amount, battle.Player);
            // The wait allows up to 3000 frames, long enough for each 0.3 s orb movement to
            // finish.
            EngineLoop.RunUntil(() => !battle.States.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting(), 3000);

            Assert.Same(abilities[front], Front.Value);
            // The moved count records the amount cast, so the five-step case expects 5 even though
            // the front moves only one place.
            Assert.Equal(amount, BattleRig.Asset<PlayerRunData>("playerRunData").OrbsMovedAmount);
            // The front orb stands at the first angle of the ring.
            Assert.Equal(-45f, ((StarAbilityInstance[])ring.Get("starAbilityInstances"))[front].CurrentAngle);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
