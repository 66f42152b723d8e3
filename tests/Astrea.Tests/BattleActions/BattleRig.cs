using System.Collections.Generic;
using Astrea;
using Astrea.RunModifiers;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.Tests.BattleActions
{
    /// <summary>A sprite renderer with its material, as the prefab asset holds it (the stand-in's Instantiate doesn't copy materials).</summary>
    public class MaterialSprite : SpriteRenderer
    {
        public MaterialSprite() { sharedMaterial = new Material((Shader)null); }
    }

    /// <summary>
    /// The battle scene's managers and units, as the battle scene and its unit prefabs hold them: each unit is built as
    /// its own prefab so its component fields point at its own parts.
    /// </summary>
    public class BattleRig
    {
        public GameObject Player;
        public GameStateManager States;
        public static EffectsList Effects => Asset<EffectsList>("effectsList");
        public static CurrentCorruptedAnimals Enemies => Asset<CurrentCorruptedAnimals>("currentCorruptedAnimals");

        public static T Asset<T>(string name) where T : ScriptableObject => SceneContent.Asset<T>(name);

        public BattleRig()
        {
            // Achievement goals as their assets set them.
            foreach (string achievement in new[] { "heavyPurgerAchievementData", "endlessTricksAchievementData", "virtuousWarriorAchievementData" })
                Asset<AchievementData>(achievement).Set("enableAchievementVariableAmount", true).Set("achievementVariableAmount", 1000);
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenesUtils.BATTLE_SCENE_NAME);
            Asset<SaveSystem>("saveSystem").CreateCache();
            Character moonie = Asset<Character>("Moonie").Set("animationData", Animations("Moonie"));
            Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(moonie);
            SceneContent scene = new SceneContent();
            UnityEngine.EventSystems.EventSystem events = scene.Add<UnityEngine.EventSystems.EventSystem>();
            events.currentInputModule = scene.Track(events.gameObject.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>());
            scene.Add<AssetsReference>();
            scene.Add<CoroutineHandler>();
            Feedback = Prefab<PurifyCorruptTextFeedback>("PurifyCorruptFeedback");
            EffectIcon = Prefab<EffectInstance>("EffectInstance");
            Trail = Prefab<DiceTrailDragging>("DiceTrailDragging");
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { Feedback, EffectIcon, Trail });
            scene.Add<VFXHandler>();
            scene.Add<SFXHandler>();
            scene.Add<CursorHandler>();
            scene.Add<InputManager>();
            BattleHandler battle = scene.Add<BattleHandler>();
            States = scene.Add<GameStateManager>();
            scene.Add<TurnManager>();
            scene.Add<DiceRollingHandler>();
            scene.Add<DiceDrawingHandler>();
            scene.Add<PlayerDiceHandHolder>();
            scene.Add<PlayerDiceHandPositioningAnimationManager>();
            scene.Add<RunModifiersManager>();
            scene.Add<PurifyOmensHandler>();
            scene.Add<MiscOmensHandler>();
            scene.Add<AustraOmensHandler>();
            scene.Add<SothisOmensHandler>();
            scene.Add<CellariusOmensHandler>();
            scene.Add<HeveliusOmensHandler>();
            scene.Add<MoonieOmensHandler>();
            scene.Add<OrionOmensHandler>();
            scene.Add<StartBattleStartEndTurnOmensHandler>();
            scene.Add<MenuManagerCanvasGroup>();
            scene.Add<LocalizationManager>();
            Asset<CanvasReference>("dragCanvasReference").Set(scene.Add<Canvas>("DragCanvas"));
            Asset<CameraReference>("mainCameraReference").Set(scene.Add<Camera>("MainCamera"));
            Asset<GameObjectReference>("runesPanelReference").Set(scene.Add<Astrea.BattleActions.RunesPanelInitializer>().gameObject);
            scene.StartDisabled<BaseJoystickInput>();
            scene.StartDisabled<DropdownJoystickInput>();
            scene.Load();
            // Runtime slots the scene saves empty.
            battle.Set("currentActionInstance", null).Set("lateCurrentActionInstance", null).Set("actionDescriptionActionInstance", null);
            States.Set("currentState", States.NoInteractionState).Set("previouslyGameState", null);

            Player = Unit<PlayerCorruptionStats>("Player", Asset<PlayerTargetEnum>("PlayerTargetEnum"), typeof(PlayerEffects), typeof(PlayerSpriteControl));
            Asset<GameObjectReference>("playerGameObjectReference").Set(Player);
            // The one field that names the player reference otherwise.
            Asset<Astrea.GameElements.EnemyActionLogic_PlayerTarget>("EnemyActionLogic_PlayerTarget").Set("playerGameObject", Asset<GameObjectReference>("playerGameObjectReference"));
            Player.GetComponent<PlayerCorruptionStats>().Initialize();
            EngineLoop.Frame();
        }

        /// <summary>A unit prefab: its corruption stats, effects and sprite on one object, its target marker on a child.</summary>
        /// <summary>The purify/corrupt/blocked pop-up every unit spawns from the pool.</summary>
        static GameObject Feedback, EffectIcon;
        public static GameObject Trail;

        /// <summary>A prefab asset: its object as its file holds it, kept out of the scene (inactive) to be copied.</summary>
        public static GameObject Prefab<T>(string name) where T : Component
        {
            SceneContent prefab = new SceneContent();
            T root = prefab.Add<T>(name);
            prefab.Load();
            root.gameObject.SetActive(false);
            return root.gameObject;
        }

        public static GameObject Unit<T>(string name, TargetEnum targetEnum, params System.Type[] parts) where T : CorruptionStats
        {
            SceneContent prefab = new SceneContent();
            T stats = prefab.Add<T>(name);
            stats.Set("purifyCorruptFeedbackPrefab", Feedback).Set("blockedFeedbackPrefab", Feedback);
            foreach (System.Type part in parts) prefab.Track(stats.gameObject.AddComponent(part));
            stats.GetComponent<SpriteControl>()?.Set("skeletonPrefab", SkeletonPrefab());
            stats.GetComponent<UnitEffects>()?.Set("effectInstancePrefab", EffectIcon)
                .Set("effectsHolder", prefab.AddChild<UnityEngine.UI.GridLayoutGroup>(stats, "Effects").transform);
            prefab.AddChild<DicePlacement>(stats, "DicePlacement");
            prefab.AddChild<TargetInstance>(stats, "Target").Set("targetEnum", targetEnum);
            prefab.Load();
            return stats.gameObject;
        }

        /// <summary>The unit's spine prefab: skeleton, shadow, light, smoke and broken-sentinel particles, in that child order.</summary>
        static GameObject SkeletonPrefab()
        {
            GameObject root = GameObject.Prefab("Skeleton");
            new GameObject("Spine", typeof(Spine.Unity.SkeletonAnimation), typeof(MeshRenderer)).transform.SetParent(root.transform, false);
            foreach (string part in new[] { "Shadow", "Light", "Smoke" })
                new GameObject(part, typeof(MaterialSprite)).transform.SetParent(root.transform, false);
            new GameObject("Particles", typeof(ParticleEmissionController)).transform.SetParent(root.transform, false);
            return root;
        }

        /// <summary>A unit's animation data: its spine asset and the animations every unit has.</summary>
        public static AnimationData Animations(string name)
        {
            AnimationData data = Asset<AnimationData>(name);
            data.animationState = System.Array.ConvertAll(new[] { AnimationType.Idle, AnimationType.Attack, AnimationType.Skill, AnimationType.ReceiveDamage, AnimationType.Die },
                type => new Astrea.AnimationState(type, type.ToString()));
            // A fresh address each time: the reference manager outlives a test and caches by address.
            string address = name + System.Guid.NewGuid();
            data.SkeletonDataAssetRef = new UnityEngine.AddressableAssets.AssetReferenceT<Spine.Unity.SkeletonDataAsset>(address);
            UnityEngine.AddressableAssets.Addressables.Register(address, Asset<Spine.Unity.SkeletonDataAsset>(name));
            return data;
        }

        /// <summary>The pop-up each unit shows when one of its effects triggers, pooled as the scene pools it.</summary>
        public static void EffectFeedback(params UnitEffects[] units)
        {
            GameObject feedback = Astrea.Tests.Battle.BattleScene.Prefab("EffectFeedback", typeof(OmenEffectFeedback));
            // Its texts are UI objects, each on a rect transform (the UI stand-in's Graphic doesn't add one).
            foreach (TMPro.TMP_Text text in feedback.GetComponentsInChildren<TMPro.TMP_Text>(true)) text.gameObject.AddComponent<RectTransform>();
            PoolHandler.Instance.AddPool(feedback);
            foreach (UnitEffects unit in units) unit.UnitFeedbackHandler.Set("effectFeedbackPrefab", feedback);
        }

        public GameObject Enemy(string name, int corruption, params StartingEffect[] effects)
        {
            CorruptedAnimalData data = ScriptableObject.CreateInstance<CorruptedAnimalData>();
            data.CorruptedAnimalName = name;
            data.StartingCorruptionList.Add(new RangedInt { minValue = corruption, maxValue = corruption });
            data.MaxOverCorruptionList.Add(10);
            data.StartingEffectsList.Add(new StartingEffectsList(effects));
            data.OverCorruptionActionList.Add(new OverCorruptionAction(Asset<Astrea.BattleActions.CorruptAction>("CorruptAction"), 5));
            data.DiceList.Add(ScriptableObject.CreateInstance<Dice>());
            data.AnimationData = Animations(name);
            GameObject enemy = Unit<CorruptedAnimalCorruptionStats>(name, Asset<EnemyTargetEnum>("EnemyTargetEnum"), typeof(CorruptedAnimalInitializer),
                typeof(CorruptedAnimalEffects), typeof(CorruptedAnimalSpriteControl), typeof(CorruptedAnimalActivation),
                typeof(CorruptedAnimalOverCorruption), typeof(CorruptedAnimalCorruptionGauge));
            enemy.GetComponent<CorruptedAnimalInitializer>().Initialize(data, true);
            Asset<CurrentCorruptedAnimals>("currentCorruptedAnimals").activeCorruptedAnimals.Add(enemy);
            return enemy;
        }
    }
}
