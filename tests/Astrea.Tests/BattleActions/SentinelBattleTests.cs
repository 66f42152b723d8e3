/*
 * Runs whole battles with sentinel companions, building the sentinel and its spine prefab from
 * plain GameObjects and wiring them into a companion panel. The battle is driven to the player's
 * first turn. Break corrupts a spawned sentinel to its maximum and waits for its broken form. The
 * tests then repair it with the repair action, restore it through the companions' end-of-battle
 * initialisation, or roll its die and cast it with a pad press. Battle keeps a fixed order: the
 * panel and pooled prefabs are set up before the scene loads, and sentinels join the companions
 * list before the panel's initialise call spawns them. The battle and enemy fields it sets are
 * shared by the tests.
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
    /// <summary>Sentinels in a whole battle: spawned by the companion panel, broken by corruption, repaired, restored after the battle, their dice rolled and cast.</summary>
    public class SentinelBattleTests : EngineTest
    {
        static T Asset<T>(string name) where T : ScriptableObject => BattleScene.Asset<T>(name);
        /// <summary>
        /// The companions asset holds the sentinels going in (RuntimeCompanions) and the lists the
        /// tests check: ActiveCompanions and DecayedCompanions.
        /// </summary>
        static CurrentCompanions Companions => Asset<CurrentCompanions>("currentCompanions");

        BattleScene battle;
        GameObject enemy;

        /// <summary>
        /// SetParent with worldPositionStays false keeps the child's local transform under its
        /// parent instead of preserving its world position.
        /// </summary>
        static GameObject Child(GameObject parent, string name, params System.Type[] parts)
        {
            GameObject child = new GameObject(name, parts);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// The battle sentinel prefab: a holder whose first child is the sentinel (corruption, effects, sprite, dice ability,
        /// initializer, its gauge and auto-repair HUD; its standing form, with its target, on a child hidden while broken) and
        /// whose second is its broken form, holding the target a repair is cast on.
        /// </summary>
        static GameObject SentinelPrefab(BattleScene battle)
        {
            // The feedback and effect prefabs are taken from the pool's list by name; First throws
            // InvalidOperationException if a name is absent.
            List<GameObject> pooled = (List<GameObject>)battle.Scene.Find<PoolHandler>().Get("prefabsToPool");
            GameObject Pooled(string name) => pooled.First(p => p.name == name);
            GameObject holder = GameObject.Prefab("Sentinel");
            GameObject alive = Child(holder, "Companion", typeof(CompanionCorruptionStats), typeof(CompanionEffects), typeof(CompanionSpriteControl),
                typeof(CompanionAbility), typeof(CompanionInitializer));
            GameObject fainted = Child(holder, "Fainted");
            TargetInstance faintedTarget = Child(fainted, "FaintedTarget", typeof(TargetInstance)).GetComponent<TargetInstance>();
            GameObject shown = Child(alive, "Alive");
            // The broken form starts hidden; Break waits for its target to become active in the
            // hierarchy.
            fainted.SetActive(false);

            SceneContent content = new SceneContent();
            foreach (Component c in alive.GetComponents<Component>()) content.Track(c);
            // Two targets with different enums: the broken form's target takes the fainted enum,
            // so a repair is cast on it, and the standing form's target takes the companion enum.
            content.Track(faintedTarget).Set("targetEnum", Asset<CompanionFaintedTargetEnum>("CompanionFaintedTargetEnum"));
            content.AddChild<TargetInstance>(shown.transform, "Target").Set("targetEnum", Asset<CompanionTargetEnum>("CompanionTargetEnum"));
            // aliveCompanion is the "Alive" child, whose activeSelf the repair and restore tests
            // check; faintedCompanion is the holder's broken child.
            alive.GetComponent<CompanionCorruptionStats>().Set("companionForBattle", true).Set("aliveCompanion", shown).Set("faintedCompanion", fainted)
                .Set("purifyCorruptFeedbackPrefab", Pooled("PurifyCorruptFeedback")).Set("blockedFeedbackPrefab", Pooled("PurifyCorruptFeedback"));
            alive.GetComponent<CompanionEffects>().Set("companionForBattle", true).Set("effectInstancePrefab", Pooled("EffectInstance"))
                .Set("effectsHolder", content.AddChild<UnityEngine.UI.GridLayoutGroup>(alive.transform, "Effects").transform);
            alive.GetComponent<CompanionSpriteControl>().Set("companionForBattle", true).Set("skeletonPrefab", SkeletonPrefab())
                .Set("shakeCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            alive.GetComponent<CompanionInitializer>().Set("companionForBattle", true).Set("companionFaintedTargetInstance", faintedTarget);
            // The die belongs to a companion and borrows its 3D prefab from the scene's
            // DiceDrawingHandler.
            alive.GetComponent<CompanionAbility>().Set("diceOwnerEnum", DiceOwnerEnum.COMPANION)
                .Set("diceInstance3DPrefab", battle.Scene.Find<DiceDrawingHandler>().Get("diceInstance3DPrefab"));
            // Load comes after every Set call on the prefab's components; the holder is then
            // returned for the panel to spawn.
            content.Load();
            return holder;
        }

        /// <summary>The sentinel's spine prefab: skeleton, shadow, light, smoke and broken particles, in that child order.</summary>
        static GameObject SkeletonPrefab()
        {
            GameObject root = GameObject.Prefab("SentinelSkeleton");
            Child(root, "Spine", typeof(Spine.Unity.SkeletonAnimation), typeof(MeshRenderer));
            foreach (string part in new[] { "Shadow", "Light", "Smoke" }) Child(root, part, typeof(MaterialSprite));
            Child(root, "Particles", typeof(ParticleEmissionController));
            return root;
        }

        /// <summary>A sentinel of five levels, each with the given die faces (purify, of these values) and maximum corruption.</summary>
        static RuntimeCompanion Sentinel(string name, int maxCorruption, params int[] faces)
        {
            // The die asset is the name plus "Die", e.g. "OwlDie"; each value v becomes a
            // PurifyAction face named "Purify" + v, so faces 1..6 purify 1 to 6.
            CompanionDice die = Asset<CompanionDice>(name + "Die");
            die.DiceTier = Asset<DiceTier>("StarterTier");
            die.DiceFaces = faces.Select(v => new DiceFace("Purify" + v, v, Asset<PurifyAction>("PurifyAction"))).ToArray();
            CompanionData data = Asset<CompanionData>(name);
            data.CompanionID = name;
            data.AnimationData = BattleRig.Animations(name);
            // All five levels share the same maximum and die.
            data.CompanionLevels = Enumerable.Range(0, 5).Select(i => new CompanionLevel(maxCorruption, new StartingEffect[0], die)).ToArray();
            return new RuntimeCompanion(data, 0, new List<StartingEffect>(), new List<StartingEffect>());
        }

        /// <summary>The battle scene with its companion panel, the sentinels spawned in their holders, up to the player's first turn.</summary>
        void Battle(params RuntimeCompanion[] sentinels)
        {
            // Each call makes a fresh scene and stores it in the field the tests read.
            battle = new BattleScene();
            CompanionPanel panel = battle.Scene.Add<CompanionPanel>();
            // Two holders give the slots 0 and 1 that Spawned reads.
            panel.Set("companionPrefab", SentinelPrefab(battle)).Set("companionHolders", new[] { battle.Scene.AddChild<Transform>(panel, "Holder0"), battle.Scene.AddChild<Transform>(panel, "Holder1") });
            Asset<GameObjectReference>("companionPanelGameObjectReference").value = panel.gameObject;
            // The enemy prefab's spot a die is brought to when cast on it.
            Child(((List<GameObject>)battle.Scene.Find<PoolHandler>().Get("prefabsToPool")).First(p => p.name == "Enemy"), "DicePlacement", typeof(DicePlacement));
            battle.Load();
            // The dice asset's states a die can be picked up in.
            Asset<ActionInstanceData>("actionInstanceData").Set("pointAndClickDraggableStates", new List<GameState> { battle.States.ChooseActionState });
            PoolHandler.Instance.AddPool((GameObject)panel.Get("companionPrefab"));
            BattleScene.DicePool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(BattleScene.PlayerDie("Starter", 1, 1, 1, 1, 1, 1), 3) });
            // A "Wolf" at 10 corruption is the enemy the dice test expects to end at 10 - rolled.
            BattleScene.Package("Pack", NodeEnum.BATTLENORMAL, BattleScene.EnemyData("Wolf", 10));
            Companions.RuntimeCompanions.AddRange(sentinels);
            // The sentinels are in RuntimeCompanions and one frame has run before the panel's
            // initialise call spawns them into the holders.
            EngineLoop.Frame();
            // As the battle scene's initializer raises OnInitializeCompanions.
            panel.OnInitializeCompanions();
            EngineLoop.Run(3);
            battle.Battle.InitializeBattle(false, true);
            // The test stops unless the player's first turn is reached; the enemy field is then
            // the first active corrupted animal.
            Assert.True(battle.PlayerTurnReached());
            enemy = BattleScene.Enemies.activeCorruptedAnimals[0];
        }

        /// <summary>
        /// Passing true includes inactive children, so a sentinel is found in its holder even while
        /// hidden.
        /// </summary>
        static CompanionInitializer Spawned(int slot) =>
            Object.FindObjectOfType<CompanionPanel>().CompanionHolders[slot].GetComponentInChildren<CompanionInitializer>(true);

        /// <summary>The enemy corrupts the sentinel to its maximum: it breaks.</summary>
        void Break(CompanionInitializer sentinel)
        {
            CompanionCorruptionStats stats = sentinel.GetComponent<CompanionCorruptionStats>();
            // The hit is the gap to the maximum, 3 for a fresh sentinel with maximum 3; the cast
            // to int drops any fraction, and the enemy is the source.
            stats.Corrupt((int)(stats.MaxCorruption - stats.CurrentCorruption), enemy);
            // The broken form's target must show within 2000 frames, or the assertion fails.
            Assert.True(EngineLoop.RunUntil(() => sentinel.CompanionFaintedTargetInstance.gameObject.activeInHierarchy, 2000));
            // Another 120 frames pass before the sentinel is expected among the decayed
            // companions.
            EngineLoop.Run(120);
            Assert.Contains(sentinel.gameObject, Companions.DecayedCompanions);
        }

        [Fact]
        public void Repair_cast_on_a_broken_sentinel_stands_it_up_again_with_its_die_rolled()
        {
            Battle(Sentinel("Owl", 3, 1, 1, 1, 1, 1, 1));
            CompanionInitializer owl = Spawned(0);
            Break(owl);
            // A broken sentinel is expected to have no die out.
            Assert.False(owl.GetComponent<CompanionAbility>().BasicDiceSpawned);

            // The repair is cast on the broken form's target, not on the sentinel itself.
            Asset<RepairAction>("RepairAction").CastTarget(owl.CompanionFaintedTargetInstance.gameObject, battle.Player);
            EngineLoop.Run(300);

            Assert.True(owl.transform.Find("Alive").gameObject.activeSelf);
            Assert.False(owl.CompanionFaintedTargetInstance.gameObject.activeInHierarchy);
            // After repair, the owl is again the only active companion, with zero corruption, its
            // die rolled and one repair counted in the run data.
            Assert.Equal(new[] { owl.gameObject }, Companions.ActiveCompanions);
            Assert.Empty(Companions.DecayedCompanions);
            Assert.Equal(0, owl.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.True(owl.GetComponent<CompanionAbility>().BasicDiceSpawned);
            Assert.Equal(1, BattleScene.RunData.RepairedSentinelAmount);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void After_the_battle_a_broken_sentinel_is_restored_to_its_own_slot()
        {
            Battle(Sentinel("Owl", 3, 1, 1, 1, 1, 1, 1), Sentinel("Cat", 3, 1, 1, 1, 1, 1, 1));
            CompanionInitializer owl = Spawned(0), cat = Spawned(1);
            Break(owl);
            // With the owl broken, only the cat remains active.
            Assert.Equal(new[] { cat.gameObject }, Companions.ActiveCompanions);

            Companions.EndOfBattleInitialize();
            EngineLoop.Run(60);

            // The owl comes back ahead of the cat, matching slot order rather than being appended.
            Assert.Equal(new[] { owl.gameObject, cat.gameObject }, Companions.ActiveCompanions);
            Assert.Empty(Companions.DecayedCompanions);
            Assert.True(owl.transform.Find("Alive").gameObject.activeSelf);
            Assert.False(owl.CompanionFaintedTargetInstance.gameObject.activeInHierarchy);
            Assert.Equal(0, owl.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_sentinel_die_rolls_with_the_enemy_dice_and_its_rolled_face_lands_on_the_chosen_enemy()
        {
            // Faces 1 to 6 make the purify amount depend on the roll.
            Battle(Sentinel("Owl", 5, 1, 2, 3, 4, 5, 6));
            CompanionAbility owl = Spawned(0).GetComponent<CompanionAbility>();
            Assert.True(enemy.GetComponent<CorruptedAnimalActivation>().BasicDiceSpawned);
            Assert.True(owl.BasicDiceSpawned);
            DiceInstance die = owl.BasicDiceInstance;
            // The action face must be the face at the rolled index; its value gives the expected
            // result, e.g. a roll of 3 leaves 10 - 3 = 7.
            Assert.Same(die.Dice.GetDiceFaces()[die.RolledDiceFaceIndex], die.ActionFace);
            int rolled = ((DiceFace)die.ActionFace).ModifiedActionValue;

            // The face's logic leads to choosing an enemy; the pad picks it up and casts it there.
            ChooseTargetStateJoystickAction choose = Asset<ChooseTargetStateJoystickAction>("ChooseTargetStateJoystickAction");
            choose.Set("targetUnits", new List<TargetEnum> { Asset<EnemyTargetEnum>("EnemyTargetEnum") });
            GameState chooseTarget = Asset<GameState>("ChooseTargetState").Set("joystickActions", new Action[] { choose });
            // The purify action's dice logic leads to the choose-target state, whose pad action
            // targets the enemy enum.
            Asset<PurifyAction>("PurifyAction").Set("enableDiceLogic", true).Set("diceActionLogic", Asset<DiceActionLogic>("DiceActionLogic").Set("actionGameState", chooseTarget));
            Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", true);
            // With the pad flagged as in use, the die has to be the selected pad action before
            // Select is pressed.
            Assert.True(die.JoystickActionSelected());
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            pad.SetButton(2, true); // the pad's Select
            // The button is held down for one frame and then released, and 120 frames let the cast
            // resolve.
            EngineLoop.Frame();
            pad.SetButton(2, false);
            EngineLoop.Run(120);

            Assert.Equal(10 - rolled, enemy.GetComponent<CorruptionStats>().CurrentCorruption);
            // A cast die's action is expected to be disabled.
            Assert.False(die.ActionEnabled);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
