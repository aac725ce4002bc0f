/*
 * The game's tables: the serialized-file reader behind UnityAssetsHelper, TaiwuAssets.Init with
 * its extra Data folders, and the catalogues of GameAssets.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssetStudio;
using Taiwu.Assets;
using Taiwu.Class;
using Xunit;

namespace Taiwu.Tests
{
    /// <summary>
    /// Checks the tables loaded by GameFixture against its dump and the Data files layered over it,
    /// and the item-type catalogue built from Item_Date's columns. It also checks the
    /// serialized-file reader on each supported layout and on broken input. Most tests read state
    /// the shared fixture set up once; only the two reader tests build their own files in fresh
    /// folders.
    /// </summary>
    [Collection("game")]
    public class AssetsTests
    {
        private readonly GameFixture game;

        public AssetsTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void InitLoadsEveryTableAndLaterFilesOverrideCells()
        {
            // The fixture's first Init ran on a folder whose sharedassets0.assets is plain text,
            // and that left the tables unavailable.
            Assert.False(game.BadFolderAvailable);
            Assert.True(TaiwuAssets.IsAvaliable);
            foreach (var name in GameFixture.Tables.Keys)
                Assert.NotEmpty(TaiwuAssets.GetAssets(name.Replace("_Date", "")));
            var items = TaiwuAssets.GetAssets(TaiwuAssets.Names.Item);
            // The Data folder inside the data folder wins over the one beside it, which wins over the dump.
            Assert.Equal("白米", items[3][0]);
            // Column 99 comes only from the file beside the data folder: the inner file overrides
            // row 3's column 0 but not this cell.
            Assert.Equal("beside", items[3][99]);
            Assert.Equal("铁剑", items[201][0]);
            Assert.Equal("李", TaiwuAssets.GAActorSurname[2]);
            // An extra file joins the table it names, not one whose name ends that name.
            Assert.Equal(new[] { 1, 2 }, TaiwuAssets.GetAssets("ActorFace").Keys.OrderBy(x => x));
            // Row 1 comes from the dump, row 2 from the Data folder beside, and row 4 from the
            // extra file inside.
            Assert.Equal(new[] { 1, 2, 4 }, TaiwuAssets.GetAssets(TaiwuAssets.Names.MakeItem).Keys.OrderBy(x => x));
            Assert.False(items.ContainsKey(2) || items.ContainsKey(4));
        }

        [Fact]
        public void FeatureEffectShowsEveryEffect()
        {
            // Column 6 empty, linked to a later key, and a key BuffAttr lacks: each keeps its line.
            Assert.Equal("Id:12\n力道(50010):    5%\n体质(50020):    -3\n根骨(50030):    4\nNone(50040):    7", new ActorFeature(12).FeatureEffect);
        }

        [Fact]
        public void GameAssetsHoldTheCatalogues()
        {
            Assert.Equal("砍", GameAssets.AttackType[2].Name);
            // Field 999 of the place record picks the PalceWorld_Date row, here row 1, 村庄.
            Assert.Equal("村庄", new PlaceInfo(new Dictionary<int, string> { { 999, "1" } }).PlaceTypeName);
            Assert.Equal(new[] { 1, 2 }, GameAssets.GongFaTypes.Select(x => x.Id));
            Assert.Equal(6, GameAssets.Items.Count);
            Assert.Equal(new[] { 1, 101 }, GameAssets.ItemPowers.Select(x => x.Id));
            var types = GameAssets.TwItemTypes;
            // The sub-lists, as the item views query All: 0 (all) first, then each code found.
            Assert.Equal(new[] { 0, 11, 13 }, types.All.Where(x => x[0] == 1).Select(x => x[1]).Distinct());
            Assert.Equal(new[] { 0, 111, 112 }, types.All.Where(x => x[0] == 1 && x[1] == 11).Select(x => x[2]));
            // Under the all entry of the second level there is only the all entry of the third.
            Assert.Equal(new[] { 0 }, types.All.Where(x => x[0] == 1 && x[1] == 0).Select(x => x[2]));
            Assert.Equal("书籍", types.TypesData[0][TwItemType2.Book]);
            // Item 201's second-level code is 11, which is named 武器.
            Assert.Equal("武器", types.TypesData[1][new ItemWrapper(201).ItemType[1]]);
            // Code 9, item 3's first-level code, has no name and reads as its number.
            Assert.Equal("9", types.TypesData[0][9]);
            Assert.Equal("全部", types.TypesData[2][0]);
        }

        /// <summary>
        /// The rows cover versions across the readable range, both byte orders, files with and
        /// without a type tree, and targets -2, 5 and 19.
        /// </summary>
        [Theory]
        [InlineData(10u, true, true, 5)]
        [InlineData(14u, false, false, -2)]
        [InlineData(15u, true, true, 5)]
        [InlineData(17u, false, true, -2)]
        [InlineData(19u, true, true, 19)]
        [InlineData(21u, false, false, 5)]
        public void DumpTextReadsEachLayout(uint version, bool bigEndian, bool typeTree, int target)
        {
            var dir = GameFixture.NewFolder();
            var path = Path.Combine(dir, "sharedassets0.assets");
            File.WriteAllBytes(path, SerializedFileWriter.Write(version, bigEndian, typeTree, target, new[]
            {
                new KeyValuePair<string, string>("A_Date", "#,0\n1,甲"),
                new KeyValuePair<string, string>("B", "xyz")
            }));
            var output = Path.Combine(dir, "out");

            Assert.True(UnityAssetsHelper.DumpText(dir, output));
            Assert.Equal("#,0\n1,甲", File.ReadAllText(Path.Combine(output, "A_Date")));
            // Each TextAsset is dumped under its own name, and nothing else lands in the folder.
            Assert.Equal(new[] { "A_Date", "B" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(x => x));
            using (var reader = new EndianBinaryReader(File.OpenRead(path)))
            {
                var file = new AssetsFile(path, reader);
                // Below version 13 a type tree is read whatever typeTree says, so the version 10
                // row has nodes; without a tree m_Nodes stays empty and the second node is null.
                Assert.Equal(typeTree || version < 13 ? "m_Name" : null, file.m_Types[0].m_Nodes.ElementAtOrDefault(1)?.m_Name);
            }
        }

        [Fact]
        public void FilesThatCannotBeReadAreNotValid()
        {
            var good = SerializedFileWriter.Write(17, false, true, 5, new[] { new KeyValuePair<string, string>("A", "a") });
            var newer = (byte[])good.Clone();
            // Byte 11 ends the big-endian version field, so this file claims version 22, beyond
            // what AssetsFile reads.
            newer[11] = 22;
            // Three bytes short, the stream no longer matches the header's file size.
            var cut = good.Take(good.Length - 3).ToArray();
            var text = System.Text.Encoding.UTF8.GetBytes("no serialized file");
            foreach (var bytes in new[] { newer, cut, text })
                Assert.False(new AssetsFile("x", new EndianBinaryReader(new MemoryStream(bytes))).valid);
            Assert.True(new AssetsFile("x", new EndianBinaryReader(new MemoryStream(good))).valid);
        }
    }
}
