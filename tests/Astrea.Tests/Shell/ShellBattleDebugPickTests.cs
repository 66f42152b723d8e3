/*
 * Tests the picks made in the battle debug panels. Battle loads the run's assets, builds the
 * battle scene and the transition canvas, resets the shared scene-load counter and subscribes it
 * to sceneLoaded. Each test adds its panel to the scene before the scene loads, fills the list
 * that the panel reads, triggers one pick and runs frames. It then checks the resulting state and,
 * where a scene is expected, that exactly one scene load happened.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea.Tests.Battle;
using Astrea.Tests.Run;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Astrea.Tests.Shell
{
    /// <summary>The battle debug panels' picks: another battle package, an event, a blessing.</summary>
    public class ShellBattleDebugPickTests : ShellTest
    {
        /// <summary>
        /// Static, so Battle's sceneLoaded handler can increment it; it is reset to zero each time
        /// Battle runs.
        /// </summary>
        static int loads;

        /// <summary>The battle scene with the run's assets and the Bootstrap's transition canvas; scene loads counted.</summary>
        static BattleScene Battle()
        {
            RunWorld.Assets();
            BattleScene battle = new BattleScene();
            RunWorld.Transition();
            loads = 0;
            SceneManager.sceneLoaded += (scene, mode) => loads++;
            return battle;
        }

        [Fact]
        public void Picking_a_listed_battle_package_sets_it_as_the_debug_battle_and_loads_the_battle_scene()
        {
            BattleScene battle = Battle();
            ChangeBattleDebugPanel change = battle.Scene.Add<ChangeBattleDebugPanel>()
                .Set("battlePackageDebugPanelPrefab", SceneContent.Prefab("BattlePackageDebugPanel", typeof(BattlePackageDebugPanel)));
            battle.Load();
            // The boss package holds one Bear enemy built with 5 and is added to the package list
            // that the panel reads.
            BattleCorruptedAnimals boss = SceneContent.Asset<BattleCorruptedAnimals>("Boss1");
            boss.CorruptedAnimals = new[] { BattleScene.EnemyData("Bear", 5) };
            SceneContent.Asset<BattleCorruptedAnimalsList>("battleCorruptedAnimalsList").EnemiesPackages.Add(boss);
            // The dice pool holds one inventory item, the Starter die with faces 1 to 6, with a
            // count of 3.
            BattleScene.DicePool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(BattleScene.PlayerDie("Starter", 1, 2, 3, 4, 5, 6), 3) });
            // The panel is initialized only after the package is listed, so it builds one entry
            // for it.
            change.Initialize();
            EngineLoop.Frame();

            // Single fails unless exactly one package entry was built.
            BattlePackageDebugPanel entry = change.GetComponentsInChildren<BattlePackageDebugPanel>().Single();
            entry.BattlePackageDebugChosen();
            EngineLoop.Run(120);

            BattleCorruptedAnimals current = SceneContent.Asset<BattleCorruptedAnimals>("currentBattleCorruptedAnimals");
            Assert.Same(boss, current.battleCorruptedAnimalsPackage);
            Assert.True(current.DebugBattle);
            // The tracker is moved to the last map level: with N levels, the index is N - 1.
            Assert.Equal(BattleScene.Maps.Map.MapLevels.Count - 1, BattleScene.Maps.MapPlayerTracker.CurrentAreaLevelIndex);
            Assert.Equal(1, loads);
            Assert.True(GameScenesUtils.IsBattleScene());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Picking_an_event_in_the_events_dropdown_sets_it_up_saves_the_battle_and_loads_the_battle_scene()
        {
            BattleScene battle = Battle();
            CustomEventSetup temple = SceneContent.Asset<CustomEventSetup>("TempleCustomEventSetup"), well = SceneContent.Asset<CustomEventSetup>("WellButtonCustomEventSetup");
            SceneContent.Asset<CustomEventSetupsList>("customEventSetupsList").CustomEventSetups
                .AddRange(new[] { temple, SceneContent.Asset<CustomEventSetup>("WellMutedCustomEventSetup").Set("muteForDebug", true), well });
            EventsPanelDebug events = battle.Scene.Add<EventsPanelDebug>();
            TMPro.TMP_Dropdown dropdown = battle.Scene.AddChild<TMPro.TMP_Dropdown>(events);
            // The dropdown's change event is wired to the panel by hand, so setting its value runs
            // the panel's handler.
            dropdown.onValueChanged.AddListener(events.EventDropdownValueChanged);
            events.Set("eventsDropdown", dropdown);
            battle.Load();
            EngineLoop.Frame();
            // Option 0 is an "Events" header and the muted setup is left out, so only Temple and
            // Well follow it.
            Assert.Equal(new[] { "Events", "Temple", "Well" }, dropdown.options.Select(o => o.text));

            // Value 2 is the third option, "Well", because index 0 is the header.
            dropdown.value = 2;
            EngineLoop.Run(120);

            Assert.Same(well, BattleScene.Maps.CurrentCustomEventSetup);
            Assert.True(BattleScene.Maps.IsEventSetup);
            // Picking an event must leave the save marked as being in a battle.
            Assert.True(BattleScene.Save.IsOnBattle());
            Assert.Equal(1, loads);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_blessing_picker_lists_the_characters_blessings_not_held_and_a_picked_one_is_gained_and_leaves_the_list()
        {
            BattleScene battle = Battle();
            OmenData held = NodeWorld.Omen<OmenData>("Held"), own = NodeWorld.Omen<OmenData>("Own"), any = NodeWorld.Omen<OmenData>("Any");
            // Held and Own are in the character's pool and Any is in the any-character pool; Held
            // is already in the player's omens.
            NodeWorld.OmenPools(new[] { held, own }, new[] { any });
            BattleScene.RunData.Set("anyCharacter", SceneContent.Asset<Character>("anyCharacter"));
            BattleScene.Asset<PlayerCurrentOmens>("playerCurrentOmens").RuntimeOmens.Add(new RuntimeOmenData(held));
            GameObject icon = SceneContent.Prefab("OmenInstance", typeof(OmenInstance));
            ((List<GameObject>)battle.Scene.Find<PoolHandler>().Get("prefabsToPool")).Add(icon);
            OmensPanel omens = battle.Scene.Add<OmensPanel>().Set("omenInstancePrefab", icon)
                .Set("gainingBlessingVFX", SceneContent.Prefab("GainingBlessingVFX", typeof(GainingBlessingVFX)));
            GainChantDebugPanel chants = battle.Scene.Add<GainChantDebugPanel>()
                .Set("omenInstanceDebugPrefab", SceneContent.Prefab("OmenInstanceDebug", typeof(OmenInstance), typeof(OmenInstanceDebug)));
            UnityOmenDataEvent response = new UnityOmenDataEvent();
            response.AddListener(omens.OnDebugOmenRewardChosen);
            response.AddListener(chants.OnDebugOmenRewardChosen);
            // The listener passes each OnOmenRewardChosen omen to both the omens panel and the
            // chant debug panel.
            battle.Scene.Add<OmenDataListener>().Set("_GameEvent", SceneContent.Asset<OmenDataEvent>("OnOmenRewardChosen")).Set("_UnityEventResponse", response);
            battle.Load();
            omens.OnInitializeOmensPanel();
            EngineLoop.Frame();

            chants.Initialize();
            OmenInstanceDebug[] listed = chants.GetComponentsInChildren<OmenInstanceDebug>();
            // Held is left out because the player already has it, so only Own and Any are listed,
            // in that order.
            Assert.Equal(new[] { own, any }, listed.Select(e => e.GetComponent<OmenInstance>().OmenData));

            listed[0].OmenInstanceChosen();
            EngineLoop.Run(180);

            // Picking Own adds it after Held in the player's omens.
            Assert.Equal(new[] { held, own }, BattleScene.Asset<PlayerCurrentOmens>("playerCurrentOmens").RuntimeOmens.Select(r => r.OmenData));
            // The picker rebuilds its list without Own, leaving only Any.
            Assert.Equal(new[] { any }, chants.GetComponentsInChildren<OmenInstance>().Select(i => i.OmenData));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
