/*
 * Writes local mod projects into the data folder's mods path, opens the main menu's mods canvas
 * and checks how mods are applied. Without Steam, the loader counts as missing and mods are
 * switched off. A dice-and-blessings mute project mutes the items its file names unless the
 * disabled-projects file lists it. A sentinel modification with too few levels is skipped.
 * OpenModCanvas builds the canvas with its filter, mod loader entry and warning texts, and the
 * tests then call a mod's Initialize directly. Dispose removes the entries the code writes beside
 * the data folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using Xunit;

namespace Astrea.Tests.Meta
{
    /// <summary>
    /// The mods page of the main menu. The code joins its paths with '\' (Windows); the tests join theirs the same way and
    /// use the system's separator where the code takes a path from a folder listing, so the files sit where it looks.
    /// </summary>
    public class ModTests : MetaTest
    {
        /// <summary>
        /// The path is built by concatenation rather than Path.Combine, so it keeps the '\' joins
        /// the code uses.
        /// </summary>
        string Projects => DataFolder + WorkshopBase.folderPathYourMods;

        static PlayerDice FireDie => Asset<PlayerDice>("FireDie");
        static OmenData Ward => Asset<OmenData>("WardOmenData");

        /// <summary>A local mod project whose mute file names the fire die and the ward blessing.</summary>
        void WriteProject(string folder)
        {
            // The project folder is joined with Path.Combine because the code finds it through a
            // folder listing. The part folder and the manifest are joined with '\', as the code
            // joins them.
            string mod = Path.Combine(Projects, folder);
            string part = mod + @"\DiceAndBlessingsMute";
            Directory.CreateDirectory(mod);
            Directory.CreateDirectory(part);
            File.WriteAllText(mod + ModBase.manifestjsonPartPath, "{\"publishedId\":\"0\",\"title\":\"Quiet\"}");
            // Mute.json names Fire among the dice and Ward among the blessings.
            File.WriteAllText(Path.Combine(part, "Mute.json"), "{\"DiceMute\":[\"Fire\"],\"BlessingsMute\":[\"Ward\"]}");
            // FireDie goes into the dice list, and Ward becomes the only blessing in the only
            // blessing list.
            Asset<AllPlayerDicesList>("allPlayerDicesList").dice.Add(FireDie);
            Asset<OmensList>("omens").Set("omenDatas", new List<OmenData> { Ward });
            Asset<OmensListsList>("omensListsList").Set("omensLists", new[] { Asset<OmensList>("omens") });
        }

        /// <summary>The mods canvas as the main menu holds it, with the blessing-and-dice mute mod among its mods.</summary>
        static ModCanvas OpenModCanvas()
        {
            SceneContent scene = new SceneContent();
            scene.Add<ModHelper>();
            ModCanvas canvas = scene.Add<ModCanvas>();
            TMP_Dropdown filter = scene.AddChild<TMP_Dropdown>(canvas, "Filter");
            scene.Track(filter.gameObject.AddComponent<DropdownLocalizer>()).Set("dropdownOptions", new List<LocalizedString>());
            Transform mods = scene.AddChild<RectTransform>(canvas, "ModsContent");
            ModContent loaderEntry = scene.AddChild<ModContent>(mods, "ModLoaderContent");
            // The canvas is given a single mod, the dice-and-blessings mute mod.
            canvas.Set("dropdownFilter", filter).Set("transformModsContent", mods).Set("transformModLoaderContent", loaderEntry.transform)
                .Set("modsBases", new ModBase[] { Asset<DiceAndBlessingsMuteMod>("diceAndBlessingsMuteMod") });
            foreach (string warning in new[] { "tmpModLoaderWarning", "tmpAchievementWarning", "tmpModsWarning" })
                canvas.Set(warning, scene.AddChild<TextMeshProUGUI>(canvas, warning));
            scene.Load();
            EngineLoop.Frame();
            return canvas;
        }

        public override void Dispose()
        {
            base.Dispose();
            // What the code names "<data>\..." stands beside the data folder on this system.
            foreach (string entry in Directory.GetFileSystemEntries(Path.GetDirectoryName(DataFolder), Path.GetFileName(DataFolder) + "\\*"))
                if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
        }

        [Fact]
        public void Without_Steam_the_mod_loader_counts_as_not_installed_so_mods_stay_off_and_no_project_is_applied()
        {
            // Mods are enabled before the canvas opens. Opening it switches them off, shows the
            // install panel and writes the disabled-projects file, and the project's mutes stay
            // off.
            Boot();
            WriteProject("Mod 1");
            GameController game = Asset<GameController>("gameController");
            game.SetModEnabled(true);

            ModCanvas canvas = OpenModCanvas();

            Assert.False(game.IsModEnabled);
            Assert.True(((GameObject)canvas.Get("installModLoaderPanelGameObject")).activeSelf);
            Assert.False(FireDie.MuteForMod);
            Assert.True(File.Exists(DataFolder + ModLoaderMod.modProjectsDisabledPartPath));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("Mod 1\n", false)]
        public void A_mod_project_mutes_the_dice_and_blessings_its_file_names_unless_the_project_is_disabled(string disabledProjects, bool muted)
        {
            Boot();
            WriteProject("Mod 1");
            ModCanvas canvas = OpenModCanvas();
            // "Mod 1\n" lists the project's folder, so its mutes are not applied; an empty file
            // leaves the project active.
            File.WriteAllText(DataFolder + ModLoaderMod.modProjectsDisabledPartPath, disabledProjects);

            // As the canvas starts its mods once the mod loader is installed and enabled.
            Asset<DiceAndBlessingsMuteMod>("diceAndBlessingsMuteMod").Initialize(canvas, true);

            // The die and the blessing follow the same setting, both muted or both not.
            Assert.Equal(muted, FireDie.MuteForMod);
            Assert.Equal(muted, Ward.MuteForMod);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_sentinel_modification_with_fewer_than_five_levels_is_skipped_and_the_other_modifications_still_load()
        {
            Boot();
            CompanionData owl = Asset<CompanionData>("Owl"), cat = Asset<CompanionData>("Cat");
            // Owl and Cat are the only sentinels, in a single list.
            Asset<CompanionsListsList>("companionsListsList").Set("companionsLists", new[] { Asset<CompanionsList>("Sentinels").Set("companions", new List<CompanionData> { owl, cat }) });
            string mod = Path.Combine(Projects, "Mod 1"), part = mod + @"\SentinelsModifications";
            Directory.CreateDirectory(mod);
            Directory.CreateDirectory(part);
            File.WriteAllText(mod + ModBase.manifestjsonPartPath, "{\"publishedId\":\"0\",\"title\":\"Sentinels\"}");
            // Each level sets MaxCorruption 7. Owl's file holds three levels and Cat's holds five.
            string level = "{\"MaxCorruption\":\"7\",\"DieName\":\"Owl\",\"SentinelStartingEffects\":[]}";
            foreach ((string name, int levels) in new[] { ("Owl", 3), ("Cat", 5) })
                File.WriteAllText(Path.Combine(part, name + ".json"), "{\"SentinelName\":\"" + name + "\",\"SentinelLevels\":[" + string.Join(",", Enumerable.Repeat(level, levels)) + "]}");

            ModCanvas canvas = OpenModCanvas();
            // An empty disabled-projects file keeps the project active.
            File.WriteAllText(DataFolder + ModLoaderMod.modProjectsDisabledPartPath, "");

            Asset<SentinelModificationAndNewSentinelMod>("sentinelModificationAndNewSentinelMod").Initialize(canvas, true);

            // Cat's five levels load with MaxCorruption 7 each. Owl, with fewer than five, keeps
            // an empty modded list, and no exception is logged.
            Assert.Equal(new[] { 7, 7, 7, 7, 7 }, cat.CompanionLevelsModded.Select(l => l.MaxCorruption));
            Assert.Empty(owl.CompanionLevelsModded);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
