/*
 * Builds in code the objects and assets a battle needs, and exposes the handles the tests drive it
 * through. The constructor sets up the saved character and run data, the input from the bootstrap
 * scene, and the singletons. It then builds the unit, die and panel prefabs, the pool handler, the
 * enemy panel, and event listeners that route event assets to handlers. Load must follow: it loads
 * the scene content, clears runtime fields, enters the map state and initializes the player.
 * Started chains these steps, puts the dice and the package in place, runs one frame and
 * initializes the battle. Assets are looked up by name through SceneContent.Asset each time a
 * property is read.
 */
using System;
using Astrea;
using Astrea.GameStates;
using Astrea.RunModifiers;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.Tests.Battle
{
    /// <summary>
    /// The battle scene's objects as the scene file holds them: the battle singletons, the player, its hearts, and the
    /// shared assets wired the way the scene wires them (one draw pool, discard and dice pool for every holder).
    /// </summary>
    public class BattleScene
    {
        /// <summary>
        /// Collects every scene object the constructor adds; Load loads them together.
        /// </summary>
        public readonly SceneContent Scene = new SceneContent();
        public GameObject Player;
        public BattleHandler Battle;
        public TurnManager Turns;
        public GameStateManager States;
        public EndTurnButton EndTurn;

        /// <summary>
        /// Each asset property below performs this lookup again on every read instead of keeping a
        /// field.
        /// </summary>
        public static T Asset<T>(string name) where T : ScriptableObject => SceneContent.Asset<T>(name);
        public static PlayerDiceInventoryData DrawPool => Asset<PlayerDiceInventoryData>("drawPool");
        public static PlayerDiceInventoryData Discard => Asset<PlayerDiceInventoryData>("discard");
        public static PlayerDiceInventoryData DicePool => Asset<PlayerDiceInventoryData>("dicePool");

        /// <summary>
        /// Each type is added to Scene by reflection in the constructor, passing null as Add's
        /// single argument.
        /// </summary>
        static readonly Type[] Singletons =
        {
            typeof(AssetsReference), typeof(CoroutineHandler), typeof(GameplayHandler),
            typeof(VFXHandler), typeof(SFXHandler), typeof(AnalyticsManager), typeof(CursorHandler),
            typeof(MenuManagerCanvasGroup), typeof(DiceDrawingHandler), typeof(DiceRollingHandler),
            typeof(PlayerDiceHandHolder), typeof(PlayerDiceHandPositioningAnimationManager),
            typeof(StartBattleStartEndTurnOmensHandler), typeof(RunModifiersManager), typeof(MiscOmensHandler),
            typeof(PurifyOmensHandler), typeof(SothisOmensHandler), typeof(HeveliusOmensHandler), typeof(CellariusOmensHandler),
            typeof(OrionOmensHandler), typeof(AustraOmensHandler), typeof(MoonieOmensHandler),
        };

        public static MapHandler Maps => Asset<MapHandler>("mapHandler");
        public static SaveSystem Save => Asset<SaveSystem>("saveSystem");
        public static PlayerRunData RunData => Asset<PlayerRunData>("playerRunData");
        public static ClearingReward NormalBattleReward => Asset<ClearingReward>("normalBattleReward");
        public static CurrentCorruptedAnimals Enemies => Asset<CurrentCorruptedAnimals>("currentCorruptedAnimals");

        /// <summary>A battle package of the given enemies, on the map node the player stands on.</summary>
        public static BattleCorruptedAnimals Package(string name, NodeEnum node, params CorruptedAnimalData[] enemies)
        {
            // The package names the given enemies and is appended to the list of enemy packages.
            BattleCorruptedAnimals package = Asset<BattleCorruptedAnimals>(name);
            package.CorruptedAnimals = enemies;
            Asset<BattleCorruptedAnimalsList>("battleCorruptedAnimalsList").EnemiesPackages.Add(package);
            // The map is reduced to one level with one node that names the package. The tracker is
            // set to level 0, node 0, so the player stands on that node.
            Maps.Map.MapLevels.Clear();
            Maps.Map.MapLevels.Add(new MapLevel { NodeDatas = { new NodeData { NodeEnum = node, BattlePackage = name } } });
            Maps.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            Maps.MapPlayerTracker.CurrentNodeIndex = 0;
            // The map handler's current battle is pointed at the same package.
            Maps.Set("currentBattle", package);
            return package;
        }

        public static CorruptedAnimalData EnemyData(string name, int corruption)
        {
            // One entry goes in each per-enemy list. The starting corruption range has equal ends,
            // so the enemy always starts at exactly the given corruption, with an over-corruption
            // maximum of 10.
            CorruptedAnimalData data = ScriptableObject.CreateInstance<CorruptedAnimalData>();
            data.name = name;
            data.CorruptedAnimalName = name;
            data.StartingCorruptionList.Add(new RangedInt { minValue = corruption, maxValue = corruption });
            data.MaxOverCorruptionList.Add(10);
            data.StartingEffectsList.Add(new StartingEffectsList(new StartingEffect[0]));
            data.OverCorruptionActionList.Add(new OverCorruptionAction(Asset<Astrea.BattleActions.CorruptAction>("CorruptAction"), 5));
            // The enemy's single die has six corrupt faces of values 1 to 6. Each face carries the
            // shared corrupt action, which the constructor points at the player.
            Dice die = ScriptableObject.CreateInstance<Dice>();
            die.DiceTier = Asset<DiceTier>("EnemyTier");
            die.DiceFaces = Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6 }, v => new DiceFace("Corrupt" + v, v, Asset<Astrea.BattleActions.CorruptAction>("CorruptAction")));
            data.DiceList.Add(die);
            data.AnimationData = Asset<AnimationData>(name);
            data.AnimationData.animationState = new[] { new AnimationState(AnimationType.Idle, "Idle") };
            // A fresh address each time: the reference manager outlives a test and caches by address.
            string address = name + Guid.NewGuid();
            data.AnimationData.SkeletonDataAssetRef = new UnityEngine.AddressableAssets.AssetReferenceT<Spine.Unity.SkeletonDataAsset>(address);
            // The fresh address is registered to the skeleton asset named after the enemy, so the
            // animation reference resolves to it.
            UnityEngine.AddressableAssets.Addressables.Register(address, Asset<Spine.Unity.SkeletonDataAsset>(name));
            return data;
        }

        /// <summary>Prefabs every unit or die spawns from the pool: purify/corrupt pop-up, effect icon, dragging trail.</summary>
        static GameObject Feedback, EffectIcon, DragTrail;

        /// <summary>A unit prefab: its corruption stats, effects and sprite on one object, its target marker on a child.</summary>
        public static GameObject Unit<T>(string name, TargetEnum targetEnum, params Type[] parts) where T : CorruptionStats
        {
            // The unit is built in its own SceneContent and loaded there, apart from the battle
            // scene's content.
            SceneContent prefab = new SceneContent();
            T stats = prefab.Add<T>(name);
            // Both feedback slots take the shared Feedback prefab. The constructor has to assign
            // it before the first call to Unit.
            stats.Set("purifyCorruptFeedbackPrefab", Feedback).Set("blockedFeedbackPrefab", Feedback);
            // Every extra part is tracked so that prefab.Load covers it.
            foreach (Type part in parts) prefab.Track(stats.gameObject.AddComponent(part));
            // The null-conditional calls skip the sprite and effects wiring on a unit built
            // without those parts.
            stats.GetComponent<SpriteControl>()?.Set("skeletonPrefab", SkeletonPrefab());
            stats.GetComponent<UnitEffects>()?.Set("effectInstancePrefab", EffectIcon)
                .Set("effectsHolder", prefab.AddChild<UnityEngine.UI.GridLayoutGroup>(stats, "Effects").transform);
            // The target marker sits on a child object and carries the given target enum.
            prefab.AddChild<TargetInstance>(stats, "Target").Set("targetEnum", targetEnum);
            prefab.Load();
            return stats.gameObject;
        }

        /// <summary>A prefab asset (SceneContent.Prefab).</summary>
        public static GameObject Prefab(string name, params Type[] types) => SceneContent.Prefab(name, types);

        /// <summary>The 3D die: a body that physics throws, six faces on the sides of a cube, its model and trail from its tier.</summary>
        static GameObject DicePrefab(GameObject rolledVFX)
        {
            GameObject dice = GameObject.Prefab("Dice3D", typeof(DiceInstance), typeof(DiceRolling), typeof(Rigidbody), typeof(MeshCollider),
                typeof(DiceVisuals), typeof(DiceMovement), typeof(DiceInstanceOutlineHandler));
            // Placing the faces at half a unit along each axis puts six faces on a unit cube
            // around the die's centre. Face i follows this order: forward, back, up, down, left,
            // right.
            Vector3[] sides = { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.left, Vector3.right };
            DiceFaceInstance3D[] faces = new DiceFaceInstance3D[sides.Length];
            for (int i = 0; i < sides.Length; i++)
            {
                GameObject face = new GameObject("Face" + i, typeof(DiceFaceInstance3D));
                face.transform.SetParent(dice.transform, false);
                face.transform.localPosition = sides[i] * 0.5f;
                faces[i] = face.GetComponent<DiceFaceInstance3D>();
            }
            // The rolling and the visuals share the same six face objects.
            dice.GetComponent<DiceRolling>().Set("diceFaceInstances", faces).Set("rb", dice.GetComponent<Rigidbody>())
                .Set("meshCollider", dice.GetComponent<MeshCollider>()).Set("force", 1f)
                .Set("diceNotReachingStoppingDiceRollingRangeFallbackDuration", 0.1f).Set("diceRolledVFXPrefab", rolledVFX);
            dice.GetComponent<DiceVisuals>().Set("diceFaceInstances", faces).Set("spinDuration", 1f);
            SceneContent content = new SceneContent();
            // Every component in the die, including those on inactive children, is tracked and
            // loaded together.
            foreach (Component c in dice.GetComponentsInChildren<Component>(true)) content.Track(c);
            content.Load();
            // Text meshes and the trail handler are reached after loading, searching inactive
            // children as well.
            foreach (TMPro.TextMeshPro text in dice.GetComponentsInChildren<TMPro.TextMeshPro>(true)) text.fontSharedMaterial = new Material((Shader)null);
            dice.GetComponentInChildren<ActionInstanceTrailHandler>(true).Set("diceTrailDraggingPrefab", DragTrail).Set("diceTrailDraggingMustUsePrefab", DragTrail);
            return dice;
        }

        /// <summary>A die of the player's: six purify faces of the given values.</summary>
        public static PlayerDice PlayerDie(string name, params int[] values)
        {
            PlayerDice die = Asset<PlayerDice>(name);
            die.DiceName = name;
            die.DiceTier = Asset<DiceTier>("StarterTier");
            // The die gets one purify face per value given, so the count of values sets the number
            // of faces.
            die.DiceFaces = Array.ConvertAll(values, v => new DiceFace("Purify" + v, v, Asset<Astrea.BattleActions.PurifyAction>("PurifyAction")));
            return die;
        }

        /// <summary>
        /// The end-of-run panel prefab: its lose panel, buttons, final victory and score panels saved hidden, each shown by
        /// the panel when its step comes; the continue button fades through its own canvas group.
        /// </summary>
        static GameObject LosePanel()
        {
            GameObject panel = GameObject.Prefab("PlayerLosePanel", typeof(PlayerLoseVictoryPanel));
            SceneContent content = new SceneContent();
            // The panel's continue button is a child with its own fade canvas group.
            PlayerLoseVictoryPanel lose = content.Track(panel.GetComponent<PlayerLoseVictoryPanel>());
            lose.Set("continueButton", content.AddChild<FadeCanvasGroup>(lose, "ContinueButton").gameObject);
            content.Load();
            // These parts are hidden after Load so that each loads first. The first four are
            // GameObjects and the last two are components, hence the two casts.
            foreach (string part in new[] { "losePanel", "continueButton", "tryAgainButton", "newRunButton" }) ((GameObject)lose.Get(part)).SetActive(false);
            foreach (string part in new[] { "victoryDefeatScorePanel", "finalVictoryPanel" }) ((Component)lose.Get(part)).gameObject.SetActive(false);
            return panel;
        }

        /// <summary>The battle victory panel prefab: it fades as a whole; its two buttons and the fade to Astrea's Gate saved hidden.</summary>
        static GameObject VictoryPanel()
        {
            GameObject panel = GameObject.Prefab("BattleVictoryPanel", typeof(BattleVictoryPanel), typeof(FadeCanvasGroup));
            SceneContent content = new SceneContent();
            BattleVictoryPanel victory = content.Track(panel.GetComponent<BattleVictoryPanel>());
            // The fade to Astrea's Gate is a child with its own fade group, distinct from the
            // panel's own fade group.
            FadeCanvasGroup gate = content.AddChild<FadeCanvasGroup>(victory, "TransitionToAstreasGate");
            victory.Set("fadeCanvasGroup", content.Track(panel.GetComponent<FadeCanvasGroup>())).Set("transitionToAstreasGateFadeCanvasGroup", gate);
            content.Load();
            foreach (string part in new[] { "continueButton", "collectRewardsButton" }) ((GameObject)victory.Get(part)).SetActive(false);
            gate.gameObject.SetActive(false);
            return panel;
        }

        static GameObject SkeletonPrefab()
        {
            // A Spine skeleton child, three sprite children with shaderless materials, and a
            // particle child sit under one root.
            GameObject root = GameObject.Prefab("Skeleton");
            new GameObject("Spine", typeof(Spine.Unity.SkeletonAnimation), typeof(MeshRenderer)).transform.SetParent(root.transform, false);
            foreach (string part in new[] { "Shadow", "Light", "Smoke" })
            {
                GameObject sprite = new GameObject(part, typeof(SpriteRenderer));
                sprite.GetComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null);
                sprite.transform.SetParent(root.transform, false);
            }
            new GameObject("Particles", typeof(ParticleEmissionController)).transform.SetParent(root.transform, false);
            return root;
        }

        public BattleScene()
        {
            // Save data is created first, before any run data is touched.
            Save.CreatePlayerPrefs();
            Save.CreateCache();
            Character moonie = Asset<Character>("Moonie");
            moonie.CharacterName = "Moonie";
            moonie.StartingHearts = 3;
            // Three dice a draw and three starting hearts: the tests' hand counts and the three
            // heart images below rest on these numbers.
            moonie.Set("defaultDrawDiceAmount", 3);
            // The character borrows the animation data built for an enemy named MoonieSkin,
            // including its registered skeleton address.
            moonie.Set("animationData", EnemyData("MoonieSkin", 0).AnimationData);
            RunData.SetCurrentCharacter(moonie);
            // An enemy's corrupt face lands on the player, as the action asset sets it.
            Asset<Astrea.BattleActions.CorruptAction>("CorruptAction").Set("enableEnemyLogics", true).enemyActionLogic =
                Asset<Astrea.GameElements.EnemyActionLogic_PlayerTarget>("EnemyActionLogic_PlayerTarget");
            // Both hearts values match the three heart images added further down.
            RunData.CurrentPlayerMaxHearts = RunData.CurrentPlayerHearts = 3;
            Asset<PlayerRunStats>("playerRunStats").OnResetToStartRunState();

            // The input manager comes from the Bootstrap scene, so it is up before any unit wakes.
            SceneContent bootstrap = new SceneContent();
            BootstrapScene.AddInput(bootstrap);
            bootstrap.Load();
            // The singletons are added after the bootstrap input is loaded, as the comment above
            // requires.
            foreach (Type t in Singletons)
                typeof(SceneContent).GetMethod("Add").MakeGenericMethod(t).Invoke(Scene, new object[] { null });

            // These three shared prefabs are assigned before Unit and DicePrefab, which read them.
            Feedback = Prefab("PurifyCorruptFeedback", typeof(PurifyCorruptTextFeedback));
            EffectIcon = Prefab("EffectInstance", typeof(EffectInstance));
            DragTrail = Prefab("DiceTrailDragging", typeof(DiceTrailDragging));
            Player = Unit<PlayerCorruptionStats>("Player", Asset<PlayerTargetEnum>("PlayerTargetEnum"), typeof(PlayerEffects), typeof(PlayerSpriteControl));
            // Both player reference assets point at the same player object.
            foreach (string reference in new[] { "playerGameObjectReference", "playerGameObject" }) Asset<GameObjectReference>(reference).Set(Player);

            GameObject enemy = Unit<CorruptedAnimalCorruptionStats>("Enemy", Asset<EnemyTargetEnum>("EnemyTargetEnum"), typeof(CorruptedAnimalInitializer),
                typeof(CorruptedAnimalEffects), typeof(CorruptedAnimalSpriteControl), typeof(CorruptedAnimalActivation),
                typeof(CorruptedAnimalOverCorruption), typeof(CorruptedAnimalCorruptionGauge));
            // The enemy prefab is stored inactive; the battle tests assert that spawned enemies
            // are active.
            enemy.SetActive(false);
            GameObject vfx = Prefab("DiceRolledVFX", typeof(ParticleSystem)), dice = DicePrefab(vfx), model = Prefab("DiceModel"), trail = Prefab("DiceTrail", typeof(DiceTrail));
            // Both tiers share one model prefab, one trail prefab and a fresh empty mesh.
            foreach (string tier in new[] { "StarterTier", "EnemyTier" })
                Asset<DiceTier>(tier).Set("dice3DPrefab", model).Set("diceTrailPrefab", trail).Set("diceMesh", new Mesh());
            // The enemies and the drawing handler use the same 3D die prefab. The enemy side marks
            // its dice as owned by the enemy.
            enemy.GetComponent<CorruptedAnimalActivation>().Set("diceInstance3DPrefab", dice).Set("diceOwnerEnum", DiceOwnerEnum.ENEMY);
            GameObject reshuffled = Prefab("ReceiveDiceAnimation", typeof(ReceiveDiceAnimation));
            reshuffled.GetComponentInChildren<DiceVisuals>(true).Set("spinDuration", 1f);
            // The flight ends after the shrinking starts, as the prefab's timings have it.
            reshuffled.GetComponent<ReceiveDiceAnimation>().Set("movementDuration", 0.1f).Set("startScallingDelay", 0.05f).Set("scaleDuration", 0.05f);
            // The reshuffle handler uses the animation prefab whose timings were just set.
            Asset<ReshuffleDiscardedDicesHandler>("reshuffleDiscardedDicesHandler").Set("receiveDiceAnimationPrefab", reshuffled);
            Scene.Find<DiceDrawingHandler>().Set("diceInstance3DPrefab", dice);
            // The battle's victory panel and, for the normal battle reward, the holder it shows the reward in.
            GameObject victory = VictoryPanel(), rewardHolder = Prefab("NormalBattleRewardHolder");
            // One reward holder is defined, showing the normal battle reward. The same reward is
            // also added to the clearing rewards list.
            victory.GetComponent<BattleVictoryPanel>().Set("battleVictoryPanelRewardHolders", new[]
                { new BattleVictoryPanel.BattleVictoryPanelRewardHolder { clearingReward = NormalBattleReward, rewardHolderPrefab = rewardHolder } });
            Asset<Astrea.GameStates.EndOfBattleState>("endOfBattleState").Set("battleVictoryPrefab", victory);
            Asset<ClearingRewardsList>("clearingRewardsList").ClearingRewards.Add(NormalBattleReward);
            // Star shards gained fly from the HUD's counter.
            GameObject shards = Prefab("GainStarShardsVFX", typeof(ParticleSystem));
            RunData.Set("gainStarShardsVFX", shards);
            Asset<TransformReference>("starShardsTransformReference").value = Scene.Add<Transform>("StarShardsCounter");
            // The pool handler is given twelve prefabs: the units, die parts, effects, panels and
            // shard VFX built above.
            Scene.Add<PoolHandler>().Set("prefabsToPool", new System.Collections.Generic.List<GameObject>
                { enemy, dice, model, trail, vfx, reshuffled, Feedback, EffectIcon, DragTrail, victory, rewardHolder, shards });
            CorruptedAnimalsPanel panel = Scene.Add<CorruptedAnimalsPanel>();
            Transform[] holders = new Transform[3];
            // Three holder transforms are created under the enemy panel.
            for (int i = 0; i < 3; i++) holders[i] = Scene.AddChild<Transform>(panel, "Holder" + i);
            panel.Set("corruptedAnimalPrefab", enemy).Set("battleCorruptedAnimals", Asset<BattleCorruptedAnimals>("currentBattleCorruptedAnimals")).Set("corruptedAnimalHolders", holders);
            // Each spawn position and button reference gets its own child transform under the
            // panel.
            foreach (string slot in new[] { "dice3DSpawnPosition", "dice3DOrderPosition", "dice3DDiscardSpawnPosition", "discardPoolButtonTransformReference", "drawPoolButtonTransformReference",
                "diceBagButtonTransformReference", "dicePoolButtonTransformReference" })
                Asset<TransformReference>(slot).value = Scene.AddChild<Transform>(panel, slot);
            // All six enemy-position references resolve to the panel's own transform.
            foreach (string slot in new[] { "singleEnemyTransformReference", "firstEnemyTransformReference", "secondEnemyTransformReference", "frontEnemyTransformReference", "middleEnemyTransformReference", "backEnemyTransformReference" })
                Asset<TransformReference>(slot).value = panel.transform;
            BootstrapScene.Listen(Scene, "OnPopulateEnemies", panel.OnPopulateEnemies);
            // The discard handler answers the end-of-turn discard event through a typed listener
            // built by Listen.
            Listen<GalreNia.Events.ListDiceInstanceListener, GalreNia.Events.ListDiceInstanceEvent, GalreNia.Events.UnityListDiceInstanceEvent, System.Collections.Generic.List<DiceInstance>>(
                "OnDiscardUsedDicesWithoutExhaustEndOfTurn", Scene.Add<DiceDiscardingHandler>().OnDiscardUsedDicesWithoutExhaustEndOfTurn);
            EndTurn = Scene.Add<EndTurnButton>();
            PlayerHearts hearts = Scene.Add<PlayerHearts>();
            // Three heart images, matching the three hearts the run data holds.
            hearts.Set("hearts", new[] { Scene.AddChild<UnityEngine.UI.Image>(hearts), Scene.AddChild<UnityEngine.UI.Image>(hearts), Scene.AddChild<UnityEngine.UI.Image>(hearts) })
                .Set("playerLosePanelPrefab", LosePanel())
                .Set("loseHeartVFXPrefab", Prefab("LoseHeartVFX", typeof(LoseHeartVFX)));
            BootstrapScene.Listen(Scene, "OnPlayerLoseHeart", hearts.OnPlayerLoseHeart);
            BootstrapScene.Listen(Scene, "OnResetPlayerCurrentCorruption", () => Player.GetComponent<PlayerCorruptionStats>().OnResetPlayerCurrentCorruption());

            // The turn counter text is a format string taking the turn number.
            UnityEngine.Localization.Settings.LocalizationSettings.AddEntry(BootstrapScene.BattleTableName, "en", "TurnCounter", "Turn {0}");
            Scene.Add<LocalizationManager>().Set("battleTable", new UnityEngine.Localization.LocalizedStringTable(BootstrapScene.BattleTableName));
            Battle = Scene.Add<BattleHandler>();
            // The handler's draw bag is DrawPool, its full bag DicePool and its discard Discard:
            // the same assets the tests count.
            Battle.Set("diceBag", DrawPool).Set("allDiceBag", DicePool).Set("discard", Discard);
            Turns = Scene.Add<TurnManager>();
            // The turns are listed in this order: draw, player, enemy, end of all turns.
            Turns.Set("turns", new Turn[] { Asset<DrawTurn>("drawTurn"), Asset<PlayerTurn>("playerTurn"), Asset<EnemyTurn>("enemyTurn"), Asset<EndOfAllTurn>("endOfAllTurn") });
            States = Scene.Add<GameStateManager>();
            BootstrapScene.Listen(Scene, "OnBossDefeated", States.OnBossDefeated);
            States.Set("alwaysActiveActions", new Astrea.GameStates.Action[0])
                .Set("alwaysActiveDuringBattleSceneButOnPauseMenuActions", new Astrea.GameStates.Action[0]);
        }

        /// <summary>A listener in the scene for the event asset of that name, its response wired to action.</summary>
        void Listen<TL, GE, UER, T>(string eventName, UnityEngine.Events.UnityAction<T> action)
            where TL : GalreNia.Events.GameEventListener<T, GE, UER> where GE : GalreNia.Events.GameEvent<T> where UER : UnityEngine.Events.UnityEvent<T>, new()
        {
            // A new response of the given UnityEvent type calls action. It is set on a listener
            // named after the event, together with the event asset of that name.
            UER response = new UER();
            response.AddListener(action);
            Scene.Add<TL>(eventName + "Listener").Set("_GameEvent", Asset<GE>(eventName)).Set("_UnityEventResponse", response);
        }

        /// <summary>The battle scene with the player's dice, one battle package of these enemies on the player's node, the battle started.</summary>
        public static BattleScene Started(int dice, params CorruptedAnimalData[] enemies)
        {
            // The scene is loaded before the dice pool and the package are set. One engine frame
            // then runs before the battle is initialized.
            BattleScene battle = new BattleScene().Load();
            // The dice pool holds the given number of six-faced starter dice.
            DicePool.SetInventoryItems(new System.Collections.Generic.List<InventoryItem> { new InventoryItem(PlayerDie("Starter", 1, 2, 3, 4, 5, 6), dice) });
            Package("Pack", NodeEnum.BATTLENORMAL, enemies);
            EngineLoop.Frame();
            battle.Battle.InitializeBattle(false, true);
            return battle;
        }

        /// <summary>
        /// Both the player turn and the choose-action state must hold, within 5000.
        /// </summary>
        public bool PlayerTurnReached() => EngineLoop.RunUntil(() => Turns.CurrentTurn == Turns.PlayerTurn && States.CurrentState == States.ChooseActionState, 5000);

        public BattleScene Load()
        {
            Scene.Load();
            // Runtime fields the scene file saves empty.
            Turns.Set("currentTurn", null).Set("previousTurn", null);
            States.Set("currentState", null).Set("previouslyGameState", null).Set("debugState", null);
            Battle.Set("currentActionInstance", null).Set("lateCurrentActionInstance", null).Set("actionDescriptionActionInstance", null);
            // The game starts in the map state, the state the battle tests expect to return to
            // after a victory.
            States.SetState(States.MapState);
            // As the battle scene's initializer sets the player up.
            Player.GetComponent<PlayerCorruptionStats>().Initialize();
            Player.GetComponent<PlayerEffects>().Initialize();
            // Returns the same instance so that a new scene can be built and loaded in one
            // expression.
            return this;
        }
    }
}
