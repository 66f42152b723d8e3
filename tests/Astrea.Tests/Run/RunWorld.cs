/*
 * Builds a run's test world from named assets: A fetches each ScriptableObject by name, Assets
 * fills the run's data (characters, one area, rewards, omens, dice, run modifiers, virtues, the
 * save), and the scene methods assemble GameObjects into SceneContent sets that are then loaded.
 * Shell supplies the event system, input, coroutine and analytics objects that the main menu,
 * battle scene, character selection and modifiers tab all start from, and each caller adds its own
 * objects before calling Load once. MainMenu fills the assets and the transition scene first, then
 * registers BattleScene as a factory, so the battle scene is built only when the code loads it by
 * name. The prefab helpers build detached objects and load them through the private Load, which
 * also gives every graphic a RectTransform.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using Astrea.RunModifiers;
using GalreNia;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Astrea.Tests.Run
{
    // The run's assets as the asset files hold them (one small area, one character), and the objects the main menu
    // and battle scenes hold.
    public static class RunWorld
    {
        /// <summary>
        /// Every asset lookup in this class and in the tests goes through SceneContent.Asset; the
        /// setup relies on one name giving the same asset on each call, since Assets fills objects
        /// that tests read back later through the properties below.
        /// </summary>
        public static T A<T>(string name) where T : ScriptableObject => SceneContent.Asset<T>(name);

        /// <summary>
        /// Shortcuts to the run's shared assets; each property does a fresh lookup by name rather
        /// than caching the asset.
        /// </summary>
        public static GameController Controller => A<GameController>("gameController");
        public static MapHandler Maps => A<MapHandler>("mapHandler");
        public static SaveSystem Save => A<SaveSystem>("saveSystem");
        public static PlayerRunData RunData => A<PlayerRunData>("playerRunData");
        public static PlayerRunStats RunStats => A<PlayerRunStats>("playerRunStats");

        /// <summary>The run's assets: a character chosen, an area of two battle levels, a shop level and a boss.</summary>
        public static void Assets()
        {
            // Hero gives both characters three hearts, unlocked progression and seven default
            // runes; Moonie is the one made current below, while Sothis only fills the lists.
            Character moonie = Hero("Moonie"), sothis = Hero("Sothis");
            A<CharactersList>("charactersList").Set("charactersList", new[] { moonie, sothis });
            // The progression data gets the same list asset just filled, so it sees Moonie and
            // Sothis too.
            A<PlayerProgressionData>("playerProgressionData").Set("charactersList", A<CharactersList>("charactersList"));
            RunData.SetCurrentCharacter(moonie);

            AreaEnum area = A<AreaEnum>("Area1");
            BattleCorruptedAnimals boss = A<BattleCorruptedAnimals>("Boss1");
            List<BattleCorruptedAnimals> battles = new List<BattleCorruptedAnimals>();
            // Six battle assets, Battle0 to Battle5; the two battle levels below share this one
            // list, each with BattleNormalAmount set to 2.
            for (int i = 0; i < 6; i++) battles.Add(A<BattleCorruptedAnimals>("Battle" + i));
            ShopLocation forge = A<ShopLocation>("ForgeLocation");
            forge.Set("clearingReward", A<ClearingReward>("forgeReward"));
            // Four levels in order: two battle levels, a location level whose only location is the
            // forge, and a boss level whose single battle is Boss1.
            area.Set("areaLevels", new[]
            {
                new AreaLevel { AreaLevelEnum = AreaLevelEnum.FIRST, BattleNormalAmount = 2, BattleCorruptedAnimals = battles },
                new AreaLevel { AreaLevelEnum = AreaLevelEnum.SECOND, BattleNormalAmount = 2, BattleCorruptedAnimals = battles },
                new AreaLevel { AreaLevelEnum = AreaLevelEnum.LOCATION, Locations = new Location[] { forge } },
                new AreaLevel { AreaLevelEnum = AreaLevelEnum.BOSS, BattleCorruptedAnimals = new List<BattleCorruptedAnimals> { boss } },
            });
            // The area order repeats this one area four times, so every position in the order
            // resolves to it.
            Maps.Set("areaOrder", new[] { area, area, area, area }).Set("firstTimePlayingAreaEnum", area);
            // One reward per kind of level: normal, hard and boss battles, plus the forge reward
            // that the forge location above also holds.
            A<ClearingRewardsList>("clearingRewardsList").Set("clearingRewards", new List<ClearingReward>
            {
                A<ClearingReward>("normalBattleReward"), A<ClearingReward>("hardBattleReward"),
                A<ClearingReward>("bossBattleReward"), A<ClearingReward>("forgeReward"),
            });
            Character any = A<Character>("anyCharacter");
            OmenTier common = A<OmenTier>("CommonOmenTier");
            // Only the common tier and only Moonie are listed, yet lists are built for Moonie,
            // Sothis and the generic character; each list asset is found by the character's object
            // name plus "Omens" and is tagged with that character.
            A<OmensListsList>("omensListsList").Set("omenTiers", new[] { common }).Set("characters", new[] { moonie })
                .Set("omensLists", new[] { moonie, sothis, any }.Select(c => A<OmensList>(c.name + "Omens").Set("character", c)).ToArray());
            DiceTier tier = A<DiceTier>("CommonDiceTier");
            // Dice rewards follow the same pattern as omens, and each per-character list gets one
            // DiceTierDiceList for the common tier.
            A<DicesRewardsListsList>("dicesRewardsListsList").Set("diceTiers", new[] { tier }).Set("characters", new[] { moonie })
                .Set("dicesRewardsLists", new[] { moonie, sothis, any }.Select(c => A<DicesRewardsList>(c.name + "Dice").Set("character", c)
                    .Set("diceTierDiceLists", new[] { new DiceTierDiceList(tier) })).ToArray());
            // Sets the seed reference's externalSet flag, as ShopFlowTests does for the companion
            // level reference, so the seed can be set from outside its asset.
            RunStats.RunSeedIntReference.Set("externalSet", true);
            // The modifier count range is 3 to 4, and six modifiers are listed, two of each type.
            // Modifier turns the variable amount on only for a positive amount: StellarHeritage
            // carries 300 and HeartModification 1, while the other four keep it off with 0.
            A<RunModifiersHandler>("runModifiersHandler").Set("amountOfRunModifiersRange", new DG.DemiLib.IntRange { min = 3, max = 4 })
                .AllRunModifiersList = new List<RunModifier>
                {
                    Modifier<StellarHeritageRunModifier>("StellarHeritage", RunModifierType.GOOD, 300),
                    Modifier<StarShowerRunModifier>("StarShower", RunModifierType.GOOD, 0),
                    Modifier<HeartModificationRunModifier>("HeartModification", RunModifierType.BAD, 1),
                    Modifier<DiceHoarderRunModifier>("DiceHoarder", RunModifierType.BAD, 0),
                    Modifier<TimeDistortionRunModifier>("TimeDistortion", RunModifierType.NEUTRAL, 0),
                    Modifier<GoddessTrickeryRunModifier>("GoddessTrickery", RunModifierType.NEUTRAL, 0),
                };
            // Seven slots, indexes 0 to 6. Each holds one rune named Reroll with value 1, whose
            // action is that slot's own RerollAction asset, Reroll0 to Reroll6.
            List<DailyRunVirtuesPoolSlotIndex> slots = new List<DailyRunVirtuesPoolSlotIndex>();
            for (int i = 0; i < 7; i++)
                slots.Add(new DailyRunVirtuesPoolSlotIndex { SlotIndex = i, RandomVirtuesRunes = { new RandomVirtuesRune(new Rune("Reroll", 1, A<RerollAction>("Reroll" + i), i), false) } });
            // Between one and two slots get a virtue added. All three pool characters are given
            // the same slots list object, not copies of it.
            A<RandomVirtuesPool>("randomVirtuesPool").Set("amountOfSlotsToAddVirtueRange", new DG.DemiLib.IntRange { min = 1, max = 2 })
                .Set("randomVirtuesPoolCharacter", new[] { new RandomVirtuesPoolCharacter { Character = moonie, DailyRunVirtuesPoolSlotIndexes = slots },
                    new RandomVirtuesPoolCharacter { Character = sothis, DailyRunVirtuesPoolSlotIndexes = slots },
                    new RandomVirtuesPoolCharacter { Character = Hero("Any"), DailyRunVirtuesPoolSlotIndexes = slots } });
            // As GameInitializer opens the save: the file, the end-of-frame writes, the cache.
            ES3Settings.defaultSettings.path = Save.SaveFileName;
            // Initialize runs only after the default path points at SaveFileName, and the prefs
            // and the cache are created after it.
            Save.Initialize();
            Save.CreatePlayerPrefs();
            Save.CreateCache();
        }

        /// <summary>
        /// Fetches the modifier by name and sets its type. The variable amount is enabled only when
        /// amount &gt; 0: 300 enables it with 300, while 0 leaves it off, though the amount field
        /// is written either way.
        /// </summary>
        public static T Modifier<T>(string name, RunModifierType type, int amount) where T : RunModifier
            => A<T>(name).Set("runModifierType", type).Set("enableRunModifierVariableAmount", amount > 0).Set("runModifierVariableAmount", amount);

        /// <summary>
        /// Prepares the named character asset in place and returns it. Slot 0 of its seven default
        /// runes is a Reroll rune backed by the rerollAction asset; slots 1 to 6 get an empty name,
        /// no action, value 1 and their own index.
        /// </summary>
        public static Character Hero(string name)
        {
            Character hero = A<Character>(name);
            hero.CharacterName = name;
            hero.StartingHearts = 3;
            hero.CharacterProgression = A<CharacterProgression>(name + "Progression");
            hero.CharacterProgression.CharacterUnlocked = true;
            hero.CharacterRunes = A<CharacterRunes>(name + "Runes");
            hero.CharacterRunes.DefaultRunes = new Rune[7];
            for (int i = 0; i < 7; i++) hero.CharacterRunes.DefaultRunes[i] = new Rune(i == 0 ? "Reroll" : "", 1, i == 0 ? A<RerollAction>("rerollAction") : null, i);
            return hero;
        }

        /// <summary>The objects every scene holds: the shared assets' reference and the coroutine runner.</summary>
        public static SceneContent Shell(SceneContent scene)
        {
            scene.Add<AssetsReference>();
            scene.Add<CoroutineHandler>();
            // The Rewired module is added to the event system's own object, tracked by the scene,
            // and set as the event system's current input module.
            EventSystem eventSystem = scene.Add<EventSystem>();
            eventSystem.currentInputModule = scene.Track(eventSystem.gameObject.AddComponent<RewiredStandaloneInputModule>());
            scene.Add<InputManager>();
            scene.StartDisabled<BaseJoystickInput>();
            scene.Add<AnalyticsManager>();
            // Returned before loading, so callers can add their own objects and then call Load
            // once.
            return scene;
        }

        /// <summary>The transition canvas and localization the Bootstrap keeps over every scene.</summary>
        public static void Transition()
        {
            SceneContent scene = new SceneContent();
            // The fade and the canvas group sit on the transition's own object, and the
            // transition's fadeCanvasGroup field points at that fade.
            TransitionCanvas transition = scene.Add<TransitionCanvas>();
            FadeCanvasGroup fade = scene.Track(transition.gameObject.AddComponent<FadeCanvasGroup>());
            scene.Track(transition.gameObject.AddComponent<CanvasGroup>());
            transition.Set("fadeCanvasGroup", fade);
            // The battle table is still loading: the battle scene's own build waits for it (not a run's job).
            scene.Add<LocalizationManager>().Set("battleTable", new UnityEngine.Localization.LocalizedStringTable("Battle"));
            // TableLoaded, at the end of this class, later sets this manager's
            // localizationTableLoaded flag for tests that need the table ready.
            scene.StartDisabled<LocalizationManager>();
            scene.Load();
        }

        /// <summary>The battle scene as far as a run's start needs: the initializer and the managers it calls.</summary>
        public static SceneContent BattleScene()
        {
            SceneContent scene = Shell(new SceneContent());
            // The runes panel is reached through a shared GameObject reference asset, which is
            // pointed at the initializer's object before the scene loads.
            A<GalreNia.Variables.GameObjectReference>("runesPanelReference").value = scene.Add<RunesPanelInitializer>().gameObject;
            RunModifiersManager modifiers = scene.Add<RunModifiersManager>();
            scene.Add<GameStateManager>();
            // An empty target array, so the initializer is given no mouse-over targets.
            scene.Add<BattleSceneInitializer>().Set("onMouseOverChooseTargets", new OnMouseOverChooseTarget[0]);
            scene.Load();
            // Runs after Load, and only on the loaded modifiers manager.
            ClearRunState(modifiers);
            return scene;
        }

        /// <summary>Fields kept from the inspector ([HideInInspector]) hold run state, not assets: the scene has none.</summary>
        public static void ClearRunState(Object target)
        {
            // Scans only public instance fields. Of these, only fields marked HideInInspector
            // whose type is a UnityEngine Object are set to null, so value fields and lists keep
            // their contents.
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.IsDefined(typeof(HideInInspector)) && typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, null);
        }

        /// <summary>Starts from the main menu with the run's assets; the battle scene builds when the code loads it.</summary>
        public static SceneContent MainMenu()
        {
            Assets();
            Transition();
            // Registered as a factory, so BattleScene runs only when the code loads the scene
            // under this name, and not here.
            SceneManager.SetSceneContent(GameScenesUtils.BATTLE_SCENE_NAME, () => BattleScene());
            SceneContent scene = Shell(new SceneContent());
            scene.Load();
            return scene;
        }

        /// <summary>A prefab asset: its components' fields filled the way its file holds them, kept out of the scene.</summary>
        public static GameObject UiPrefab(string name, params System.Type[] types)
        {
            // Built by GameObject.Prefab and loaded on its own content, so its fields are filled
            // without it joining a scene.
            GameObject go = GameObject.Prefab(name, types);
            Load(go);
            return go;
        }

        /// <summary>A UI element's object has a RectTransform, as the editor gives every graphic.</summary>
        public static void UiRects(GameObject root)
        {
            // Includes inactive children, so hidden graphics get a RectTransform too.
            foreach (UnityEngine.UI.Graphic g in root.GetComponentsInChildren<UnityEngine.UI.Graphic>(true)) g.gameObject.AddComponent<RectTransform>();
        }

        /// <summary>A track of difficulty tiers (the last one hidden), each tier of the given kind and corruption increase.</summary>
        public static DifficultyLevel Track(string name, bool anomaly, params (DifficultyLevelEnum kind, int corruption)[] tiers)
            => A<DifficultyLevel>(name).Set("anomalyLevel", anomaly).Set("difficultyLevelDatas", tiers.Select(t =>
                new DifficultyLevel.DifficultyLevelData { DifficultyLevelEnum = t.kind }.Set("increaseMaxCorruptionPercentage", t.corruption)).ToArray());

        /// <summary>The main menu's character selection: the screen, its pooled planet and mist, and the anomaly level panel.</summary>
        public static (CharacterSelectionScreen screen, DifficultyLevelPanel panel) CharacterSelection()
        {
            // The anomaly track has five tiers, with corruption raised at the second and fourth by
            // 10 and 15; astreaLevel has three tiers. Only the anomaly track reaches the panel
            // below.
            Track("anomalyLevel", true, (DifficultyLevelEnum.LEVELZERO, 0), (DifficultyLevelEnum.INCREASEMAXCORRUPTION, 10),
                (DifficultyLevelEnum.DONTRECOVERHEARTS, 0), (DifficultyLevelEnum.INCREASEMAXCORRUPTION, 15), (DifficultyLevelEnum.INCREASECOSTS, 0));
            Track("astreaLevel", false, (DifficultyLevelEnum.LEVELZERO, 0), (DifficultyLevelEnum.INCREASEMAXCORRUPTION, 50), (DifficultyLevelEnum.NONE, 0));
            foreach (Character hero in A<CharactersList>("charactersList").charactersList)
            {
                // A fresh GUID for each hero on each call keeps every skeleton address distinct.
                // The hero's animation data refers to that address, and the address is registered
                // to the hero's Skeleton asset.
                string address = "Skeleton" + System.Guid.NewGuid();
                hero.Set("animationData", A<AnimationData>(hero.name + "Animation"));
                hero.AnimationData.SkeletonDataAssetRef = new UnityEngine.AddressableAssets.AssetReferenceT<Spine.Unity.SkeletonDataAsset>(address);
                UnityEngine.AddressableAssets.Addressables.Register(address, A<Spine.Unity.SkeletonDataAsset>(hero.name + "Skeleton"));
            }
            SceneContent scene = Shell(new SceneContent());
            GameObject planet = UiPrefab("Planet", typeof(RectTransform), typeof(PlanetCharSelectionScreen));
            GameObject mist = UiPrefab("Mist", typeof(RectTransform), typeof(PlanetMist));
            // The planet and mist prefabs are pooled, and the screen is given the same two prefabs
            // through its fields.
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { planet, mist });
            scene.Add<SFXHandler>();
            CharacterSelectionScreen screen = scene.Add<CharacterSelectionScreen>()
                .Set("characterAvatarSlots", new CharacterAvatarSlot[0]).Set("planetCharSelectionScreenPrefab", planet).Set("planetMistPrefab", mist);
            // The planet panel fade sits on a child of the screen; the CanvasGroup on that child
            // is fetched from it and tracked.
            FadeCanvasGroup fade = scene.AddChild<FadeCanvasGroup>(screen, "PlanetPanel");
            scene.Track(fade.gameObject.GetComponent<CanvasGroup>());
            screen.Set("planetPanelFadeCanvasGroup", fade);
            DifficultyLevelPanel panel = scene.Add<DifficultyLevelPanel>().Set("difficultyLevel", A<DifficultyLevel>("anomalyLevel"))
                .Set("objectsToHideIfHidden", new GameObject[0]);
            scene.Load();
            // RectTransforms are added after Load, for the graphics of both the screen and the
            // panel.
            UiRects(screen.gameObject);
            UiRects(panel.gameObject);
            return (screen, panel);
        }

        /// <summary>A modifier's icon as its prefab holds it: the icon panel with its zoomable tooltip on a child.</summary>
        static GameObject ModifierIcon(Transform parent)
        {
            // With a parent, a plain Icon object is nested under it; without one, a standalone
            // ModifierIcon prefab is made. Either way the icon gets a Zoom child holding the
            // zoomable tooltip, plus the icon panel component on itself. Nothing is loaded here.
            GameObject icon = parent ? new GameObject("Icon", typeof(RectTransform)) : GameObject.Prefab("ModifierIcon", typeof(RectTransform));
            if (parent) icon.transform.SetParent(parent, false);
            new GameObject("Zoom", typeof(RectTransform), typeof(RunModifierZoomableInstance)).transform.SetParent(icon.transform, false);
            icon.AddComponent<ModifierLevelIconModifiersPanel>();
            return icon;
        }

        /// <summary>A modifier row's prefab: the row with its icon panel and zoomable tooltip, as the daily run screen pools it.</summary>
        public static GameObject ModifierRowPrefab()
        {
            GameObject row = GameObject.Prefab("ModifierRow", typeof(RectTransform), typeof(ModifierHorizontalLayout));
            // The icon is nested in the row before Load, so that single Load also covers the
            // icon's components.
            ModifierIcon(row.transform);
            Load(row);
            return row;
        }

        /// <summary>The run customization's modifiers tab: the grid of every modifier (rows from the pool) and the selected strip;
        /// with battle, the battle view's panel of the active modifiers instead.</summary>
        public static ModifiersPanel ModifiersTab(bool battle = false)
        {
            // Builds the same two prefabs that ModifierIcon(null) and ModifierRowPrefab give, a
            // loose icon and a row with its nested icon, and both are pooled below.
            GameObject icon = ModifierIcon(null);
            GameObject row = GameObject.Prefab("ModifierRow", typeof(RectTransform), typeof(ModifierHorizontalLayout));
            ModifierIcon(row.transform);
            foreach (GameObject prefab in new[] { icon, row }) Load(prefab);
            SceneContent scene = Shell(new SceneContent());
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { icon, row });
            // battle chooses the panel type, and isBattleScene is set from the same flag, so the
            // two always agree.
            ModifiersPanel panel = (battle ? scene.Add<ModifiersPanelBattleScene>() : scene.Add<ModifiersPanel>()).Set("isBattleScene", battle)
                .Set("modifierHorizontalLayoutPrefab", row).Set("modifierLevelIconModifiersPanelPrefab", icon);
            // The scrollbar image sits on its own RectTransform child of the panel.
            panel.Set("scrollbarImage", scene.Track(scene.AddChild<RectTransform>(panel, "ScrollbarImage").gameObject.AddComponent<UnityEngine.UI.Image>()));
            // Each of the two grid fields gets its own child grid, named after the field, with a
            // constraint count of 3 written to the serialized m_ConstraintCount.
            foreach (string grid in new[] { "gridLayoutGroup", "selectedModifiersContentGridLayoutGroup" })
                panel.Set(grid, scene.AddChild<UnityEngine.UI.GridLayoutGroup>(panel, grid).Set("m_ConstraintCount", 3));
            scene.Load();
            UiRects(panel.gameObject);
            return panel;
        }

        /// <summary>
        /// Tracks every component of the prefab, inactive children included, into a content of its
        /// own and loads it, then adds RectTransforms; the prefab joins no scene.
        /// </summary>
        static void Load(GameObject prefab)
        {
            SceneContent content = new SceneContent();
            foreach (Component c in prefab.GetComponentsInChildren<Component>(true)) content.Track(c);
            content.Load();
            UiRects(prefab);
        }

        /// <summary>The battle table has loaded (or, false, is still loading).</summary>
        public static void TableLoaded(bool loaded) => LocalizationManager.Instance.Set("localizationTableLoaded", loaded);
    }
}
