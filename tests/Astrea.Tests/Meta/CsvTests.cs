/*
 * Writes a small drop-system sheet into the data folder, points the ExampleCSV asset at it and
 * checks how ReadCSV turns each column into an entry, and how a bad cell ends the read.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class CsvTests : MetaTest
    {
        /// <summary>A sheet of the drop-system asset: a column per unit; rows name, silver yield, loot drops, drop rates.</summary>
        ExampleCSV Read(string batLoot)
        {
            Directory.CreateDirectory(DataFolder);
            string path = Path.Combine(DataFolder, "Example.csv");
            // There are two columns, Slime Boss and Bat. Bat's silver cell "null;5" yields
            // no-value then 5, and its loot cell is quoted so each test can put its own text
            // there.
            File.WriteAllText(path, "Slime Boss,Bat\r\n10-20,null;5\r\nGem;Coin,\"" + batLoot + "\"\r\n0.5;0.25,1\r\n");
            return Asset<ExampleCSV>("Example").Set("csvPath", path);
        }

        [Fact]
        public void Reading_the_sheet_makes_one_entry_per_column_with_its_loot_paired_to_its_rates()
        {
            ExampleCSV sheet = Read("Wing");

            sheet.ReadCSV();

            // Looking up "slimeboss" finds the entry stored as "SlimeBoss", so the stored name has
            // no space and the lookup ignores case.
            GenericValues slime = sheet.GetDropSystemValues("slimeboss");
            Assert.Equal(new[] { 10, 20 }, slime.silverYieldMinMax);
            Assert.Equal(new[] { ("Gem", 0.5f), ("Coin", 0.25f) }, Array.ConvertAll(slime.itemsRate, r => (r.lootDrop, r.dropRate)));
            GenericValues bat = sheet.GetDropSystemValues("Bat");
            Assert.Equal(new[] { Astrea.EffectsValues.NO_VALUE, 5 }, bat.silverYieldMinMax);
            Assert.Equal(("Wing", 1f), (bat.itemsRate[0].lootDrop, bat.itemsRate[0].dropRate));
            Assert.Equal(2, sheet.Values.Length);
        }

        [Fact]
        public void A_cell_with_a_doubled_delimiter_stops_the_read_at_that_column()
        {
            // The exception ends ReadCSV after the first column. Slime Boss is filled and the
            // second slot of the entry array stays null.
            ExampleCSV sheet = Read("Wing--Fang");

            Assert.Throws<NullReferenceException>(sheet.ReadCSV);

            Assert.Equal("SlimeBoss", sheet.Values[0].name);
            Assert.Null(sheet.Values[1]);
        }
    }
}
