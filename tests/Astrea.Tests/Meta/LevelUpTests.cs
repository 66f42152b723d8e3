/*
 * Plays the end of a lost run through the battle scene's panels and checks the level-up path. It
 * covers which blessing a level shows, that the blessing is saved as discovered, how leftover XP
 * carries over, and how a character-unlocking level takes an extra continue. Kyr sets the level
 * table and per-level rewards. LoseRun builds and wires the panels and runs the defeat until the
 * level-up button appears, and LevelUp and Continue stand for the player's presses. Each test
 * finishes the run, waits for the run seed to be deleted, reboots and reads the saved records
 * back.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class LevelUpTests : MetaTest
    {
        static PlayerRunData Run => Asset<PlayerRunData>("playerRunData");
        static OmenData Ward => Asset<OmenData>("WardOmenData");
        static Character Moonie => Asset<Character>("Moonie");

        /// <summary>
        /// These are the panels and the button LoseRun builds, kept for the helpers and tests that
        /// press buttons and read texts.
        /// </summary>
        VictoryDefeatScorePanel score;
        UnlockablesPanel unlockables;
        GameObject levelUpButton;
        CharacterXPGaugePanel gauge;

        /// <summary>Kyr as his assets hold him: levels of 100, 200, 300... XP; level 1 grants a blessing, level 2 unlocks Moonie.</summary>
        static Character Kyr()
        {
            Character kyr = Asset<Character>("Kyr");
            kyr.CharacterName = "Kyr";
            Asset<CharacterLevelTable>("characterLevelTable").Set("levelXP", new[] { 100, 200, 300, 400, 500, 600 });
            // A level's unlockables: its blessings, no dice faces, and a character flagged as
            // unlocked only when one is given.
            CharacterLevelUnlockables Level(OmenData[] blessings, Character unlocks) =>
                new CharacterLevelUnlockables { omenDatas = blessings, diceFaces = new DiceFace[0], unlockCharacter = unlocks != null, character = unlocks };
            // Level 1 grants Ward and level 2 unlocks Moonie; Ward is given the common tier.
            kyr.CharacterProgression = Asset<CharacterProgression>("KyrProgression").Set("characterLevelUnlockables", new[] { Level(new[] { Ward }, null), Level(new OmenData[0], Moonie) });
            Ward.Set("omenTier", Asset<OmenTier>("CommonTier"));
            // The skeleton key is made unique with a GUID on each call. The Addressables reference
            // and registration share that key, so loading Moonie's animation resolves to the
            // MoonieSkeleton asset.
            string skeleton = "MoonieSkeleton" + System.Guid.NewGuid();
            Moonie.AnimationData.SkeletonDataAssetRef = new UnityEngine.AddressableAssets.AssetReferenceT<Spine.Unity.SkeletonDataAsset>(skeleton);
            UnityEngine.AddressableAssets.Addressables.Register(skeleton, Asset<Spine.Unity.SkeletonDataAsset>("MoonieSkeleton"));
            return kyr;
        }

        /// <summary>The battle scene's end-of-run panels, their tweens calling back as the scene wires them; the run lost with star shards worth 2 XP each.</summary>
        void LoseRun(int starShards)
        {
            Boot();
            Run.SetCurrentCharacter(Kyr());
            // Star shards are stored as the run's gold and are worth 2 XP each, so 60 shards give
            // 120 XP.
            Run.SetGold(starShards);
            Asset<ScoreXPItemData>("starShardsScoreXPItemData").Set("scoreXPItemValue", 2);
            // The saved run seed is what the end of the run deletes, and the tests wait for that
            // deletion.
            Save.SaveRunSeed(true);

            SceneContent scene = new SceneContent();
            PoolHandler pool = scene.Add<PoolHandler>();
            scene.Add<GameStateManager>();
            scene.Add<SFXHandler>();
            scene.Add<GalreNia.VFXHandler>();
            PlayerLoseVictoryPanel lose = scene.Add<PlayerLoseVictoryPanel>();
            lose.Set("continueButton", Fader(scene, lose).gameObject);
            score = Panel<VictoryDefeatScorePanel>(scene);
            levelUpButton = Fader(scene, score).gameObject;
            score.Set("levelUpButton", levelUpButton);
            Panel<ScoreXPPanel>(scene);
            gauge = Panel<CharacterXPGaugePanel>(scene);
            gauge.Set("gaugeFillAnimationDuration", 0.5f).Set("gaugeFillAnimationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            LevelUpPanel levelUp = Panel<LevelUpPanel>(scene);
            unlockables = Panel<UnlockablesPanel>(scene);
            // The blessing reward prefab is filled like its asset file and marked unlockable; the
            // other two unlockable prefabs are bare objects.
            GameObject blessing = GameObject.Prefab("OmenRewardUnlockable", typeof(RectTransform), typeof(OmenRewardInstance));
            Filled(blessing.GetComponent<OmenRewardInstance>().Set("unlockable", true).gameObject);
            unlockables.Set("omenRewardInstanceUnlockablePrefab", blessing);
            foreach (string prefab in new[] { "diceFaceInstance2DUnlockablePrefab", "nodeViewUnlockablePrefab" })
                unlockables.Set(prefab, GameObject.Prefab(prefab));
            ScoreXPItemInstance item = Panel<ScoreXPItemInstance>(scene, "ScoreXPItem");
            scene.Find<ScoreXPPanel>().Set("scoreXPItemInstancePrefab", item.gameObject);
            pool.Set("prefabsToPool", new List<GameObject> { item.gameObject });
            scene.Load();
            // The item template, the level-up button and the character-unlocked panel start
            // inactive, so the waits can take their activation as the sign that the flow has
            // reached them.
            item.gameObject.SetActive(false);
            levelUpButton.SetActive(false);
            ((FadeCanvasGroup)unlockables.Get("characterUnlockedPanelFadeCanvasGroup")).gameObject.SetActive(false);
            // The statistics assets get IDs. The two tween listeners then forward the gauge's
            // level-up and zoom-out completions to the gauge, the level-up panel and the score
            // panel.
            NameStatistics(scene.Find<SaveRunStatsComponent>());
            ((DOTweenAnimation)gauge.Get("gaugeLevelUpDOTweenAnimation")).onComplete.AddListener(() => { gauge.GaugeZoomAnimationEnded(); levelUp.GaugeZoomAnimationEnded(); });
            ((DOTweenAnimation)gauge.Get("gaugeZoomOutDOTweenAnimation")).onComplete.AddListener(() => { gauge.GaugeZoomOutAnimationEnded(); score.GaugeZoomOutAnimationEnded(); });
            EngineLoop.Frame();

            // The defeat panel is initialized and its continue pressed. The helper returns once
            // the level-up button turns on, allowing up to 600 frames.
            lose.Initialize(false);
            lose.ContinueButtonPressed();
            Assert.True(EngineLoop.RunUntil(() => levelUpButton.activeSelf, 600));
        }

        /// <summary>The player presses level up and waits until the unlockables panel offers its continue button.</summary>
        void LevelUp()
        {
            // The continue fader is switched off first, so the wait sees it turn on again for this
            // level. The level-up button is switched off afterwards, so a later wait can catch the
            // next level's button.
            score.LevelUpButtonPressed();
            unlockables.ContinueButtonfadeCanvasGroup.gameObject.SetActive(false);
            Assert.True(EngineLoop.RunUntil(() => unlockables.ContinueButtonfadeCanvasGroup.gameObject.activeSelf, 600));
            levelUpButton.SetActive(false);
        }

        void Continue()
        {
            // After the press, 120 frames run so the panel's transitions can play out before the
            // next check.
            unlockables.ContinueButtonPressed();
            EngineLoop.Run(120);
        }

        [Fact]
        public void A_level_up_shows_the_levels_blessing_saves_it_as_discovered_and_carries_the_rest_of_the_xp_over()
        {
            // 60 shards give 120 XP: level 1 costs 100, leaving 20 of the 200 that level 2 needs,
            // which is the "20/200 xp" checked below.
            LoseRun(60);
            LevelUp();
            // The shown unlockables' blessing names are read before continuing, while the panel
            // still holds its instances.
            List<string> shown = unlockables.UnlockablesInstances.ConvertAll(i => ((OmenData)i.GetComponent<OmenRewardInstance>().Get("omenData")).name);
            Continue();
            Assert.True(EngineLoop.RunUntil(() => !Save.HasRunSeedKey(), 600));
            Assert.Equal("20/200 xp", ((TMPro.TextMeshProUGUI)gauge.Get("characterXPText")).text);
            Assert.Empty(EngineLoop.Exceptions);
            // After the reboot, Kyr is rebuilt and his XP and the discovered blessings are read
            // back from the save.
            Reboot();

            Character kyr = Kyr();
            Save.LoadCharacterXP(kyr);
            Save.LoadDiscoveredBlessings();
            Assert.Equal("WardOmenData", Assert.Single(shown));
            Assert.Equal((1, 20), (kyr.GetCharacterLevel(), kyr.GetCharacterCurrentLevelXP(1)));
            Assert.Contains("WardOmenData", Asset<OmensListsList>("omensListsList").DiscoveredBlessings);
        }

        [Fact]
        public void A_level_up_whose_face_no_reward_die_carries_still_saves_the_levels_blessing_as_discovered()
        {
            LoseRun(60);
            ((CharacterLevelUnlockables[])Asset<CharacterProgression>("KyrProgression").Get("characterLevelUnlockables"))[0].diceFaces =
                new[] { new DiceFace("Hex1", 1, Asset<Astrea.BattleActions.CorruptAction>("CorruptAction")) };
            // Level 1's unlockables now also list the face Hex1. Its prefab is filled like its
            // asset, marked unlockable and pooled, so the panel can show it.
            GameObject face = GameObject.Prefab("DiceFaceUnlockable", typeof(RectTransform), typeof(DiceFaceInstance2D));
            Filled(face.GetComponent<DiceFaceInstance2D>().Set("unlockable", true).gameObject);
            unlockables.Set("diceFaceInstance2DUnlockablePrefab", face);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(face);
            // The reward lists for the current character and for any character hold no tier lists,
            // so no reward die carries Hex1.
            Asset<DicesRewardsListsList>("dicesRewardsListsList").Set("dicesRewardsLists", new[] {
                Asset<DicesRewardsList>("KyrDice").Set("character", Run.CurrentCharacter).Set("diceTierDiceLists", new DiceTierDiceList[0]),
                Asset<DicesRewardsList>("AnyDice").Set("character", Run.AnyCharacter).Set("diceTierDiceLists", new DiceTierDiceList[0]) });
            LevelUp();
            Continue();
            Assert.True(EngineLoop.RunUntil(() => !Save.HasRunSeedKey(), 600));
            Assert.Empty(EngineLoop.Exceptions);
            Reboot();

            Save.LoadDiscoveredBlessings();
            Assert.Contains("WardOmenData", Asset<OmensListsList>("omensListsList").DiscoveredBlessings);
        }

        [Fact]
        public void Xp_for_two_levels_levels_up_twice_and_a_character_unlocking_level_takes_two_presses_then_unlocks_the_character()
        {
            // 165 shards give 330 XP: 100 buys level 1 and 200 buys level 2, leaving 30 in level
            // 2, so the button appears twice.
            LoseRun(165);
            LevelUp();
            Continue();
            // The level-up button turning on again after the first continue marks the second
            // level.
            Assert.True(EngineLoop.RunUntil(() => levelUpButton.activeSelf, 600));
            LevelUp();
            GameObject characterShown = ((FadeCanvasGroup)unlockables.Get("characterUnlockedPanelFadeCanvasGroup")).gameObject;
            // Level 2 unlocks Moonie: the first continue shows the character-unlocked panel and
            // the second hides it.
            Continue();
            Assert.True(characterShown.activeSelf);
            Continue();
            Assert.False(characterShown.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => !Save.HasRunSeedKey(), 600));
            Assert.Empty(EngineLoop.Exceptions);
            Reboot();

            Character kyr = Kyr();
            Save.LoadCharacterXP(kyr);
            // Moonie's unlocked flag is read back from the save to confirm the unlock persisted.
            Save.LoadCharacterUnlocked(Moonie);
            Assert.Equal((2, 30), (kyr.GetCharacterLevel(), kyr.GetCharacterCurrentLevelXP(2)));
            Assert.True(Moonie.CharacterProgression.CharacterUnlocked);
        }
    }
}
